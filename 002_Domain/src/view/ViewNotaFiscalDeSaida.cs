/*
 * Maps each view_NotaFiscalDeSaida row to IdNota, two decimal amounts and a nullable IdFatura
 * through LINQ to SQL.
 */
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name = "view_NotaFiscalDeSaida")]
    public class ViewNotaFiscalDeSaida
    {
        [Column()]
        public int IdNota { get; set; }

        [Column()]
        public decimal ValorTotalDasDuplicatas { get; set; }

        [Column()]
        public decimal ValorRecebido { get; set; }

        [Column()]
        public int? IdFatura { get; set; }
    }
}
