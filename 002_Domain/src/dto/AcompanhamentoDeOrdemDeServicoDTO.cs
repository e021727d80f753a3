/*
 * Pairs a UnidadeDeArea label with bindable row details; Summary returns the last row and throws
 * when Details is null or empty.
 */
using System.ComponentModel;

namespace Domain.dto
{
    public class AcompanhamentoDeOrdemDeServicoDTO
    {
        public string UnidadeDeArea { get; set; }
        public BindingList<OrdemDeServicoDTO> Details { get; set; }
        public OrdemDeServicoDTO Summary
        {
            get
            {
                return Details[Details.Count - 1];
            }
        }
    }
}
