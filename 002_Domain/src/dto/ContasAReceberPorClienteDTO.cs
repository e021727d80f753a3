/*
 * Shapes the receivables-by-client report as a flat bindable list of rows. Flags tell the
 * grand-total, group-subtotal and collapsed rows apart from ordinary entries.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Domain.dto
{
    public class ContasAReceberPorClienteDTO
    {
        public BindingList<ContasAReceberPorClienteDetailDTO> Details { get; set; }

        public ContasAReceberPorClienteDetailDTO Summary
        {
            // Picks the first IsSummary row, so a second flagged row is never returned. It gives
            // null when no row is flagged and throws when Details is null.
            get { return Details.FirstOrDefault(c => c.IsSummary); }
        }
    }

    public class ContasAReceberPorClienteDetailDTO
    {
        public bool IsSummary { get; set; }
        public bool IsGroupSummary { get; set; }
        public bool IsCollapsed { get; set; }
        public string Caption { get; set; }
        public int? Id { get; set; }
        public int? IdCliente { get; set; }
        public string NomeDoCliente { get; set; }
        public int? IdEmpresa { get; set; }
        public string NomeDaEmpresa { get; set; }
        public string Tipo { get; set; }
        public DateTime? DataEmissao { get; set; }
        public DateTime? DataVencimento { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal Valor { get; set; }
    }
}
