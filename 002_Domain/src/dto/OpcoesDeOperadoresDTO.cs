/*
 * Wraps a single Fazendas selectable list, null until assigned.
 */
using Domain.selectable;

namespace Domain.dto
{
    public class OpcoesDeOperadoresDTO
    {
        public SelectableList Fazendas { get; set; }
    }
}
