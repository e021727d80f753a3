using System.Data.Linq;
using RENRAVO.Infra.TypeExtension;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Declares no members of its own; any behavior comes from BuilderBase.
    /// </summary>
    public class DetalhamentoDeEntregasBuilder : BuilderBase
    {
    }
}
