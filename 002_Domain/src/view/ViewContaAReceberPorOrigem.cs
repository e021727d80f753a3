/*
 * Reads a database view that gives the principal amount of receivables for each origin name and
 * origin id.
 */
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name="view_contaAReceberPorOrigem")]
    public class ViewContaAReceberPorOrigem
    {
        [Column]
        public string Origem { get; set; }
        [Column]
        public int IdOrigem { get; set; }
        [Column]
        public decimal ValorPrincipal { get; set; }
    }
}
