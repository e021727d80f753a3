/*
 * Handler signature that receives the RateioPorContrato.Contrato raising the event and its
 * EventArgs.
 */
using System;

namespace Domain.bo
{
    public delegate void IsCheckedChanged(RateioPorContrato.Contrato source, EventArgs e);
}
