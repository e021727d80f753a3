/*
 * Maps rows of view_saldoPorFornecedor through LINQ to SQL, one per company and supplier pair.
 * Each row carries the supplier's identification, category, open, overdue and not-yet-due
 * balances, and the amounts paid within 15 and 30 days.
 */
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name="view_saldoPorFornecedor")]
    public class ViewSaldoPorFornecedor
    {
        /// <summary>
        /// No member is marked IsPrimaryKey, so LINQ to SQL only reads these rows.
        /// </summary>
        [Column]
        public int IdEmpresa { get; set; }

        [Column]
        public int IdFornecedor { get; set; }

        [Column]
        public string NomeDoFornecedor { get; set; }

        /// <summary>
        /// CNPJ and CPF are separate string columns, so either one may be empty for a given
        /// supplier.
        /// </summary>
        [Column]
        public string CnpjDoFornecedor { get; set; }

        [Column]
        public string CpfDoFornecedor { get; set; }

        [Column]
        public string Categoria { get; set; }

        [Column]
        public decimal SaldoAPagar { get; set; }

        [Column]
        public decimal SaldoVencido { get; set; }

        [Column]
        public decimal SaldoAVencer { get; set; }

        [Column]
        public decimal ValorPago15Dias { get; set; }

        [Column]
        public decimal ValorPago30Dias { get; set; }
    }
}
