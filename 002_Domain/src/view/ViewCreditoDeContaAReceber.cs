/*
 * Maps rows of view_CreditoDeContaAReceber through LINQ to SQL, each tying a receivable to an
 * accounting entry line with its account, optional links, text and value. The class also serves as
 * an equality comparer for its own rows.
 */
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name = "view_CreditoDeContaAReceber")]
    public class ViewCreditoDeContaAReceber : IEqualityComparer<ViewCreditoDeContaAReceber>
    {
        [Column]
        public int IdContaAReceber { get; set; }
        [Column]
        public int IdLancamento { get; set; }
        [Column]
        public int IdPartida { get; set; }
        [Column]
        public int IdContaContabil { get; set; }
        [Column]
        public int? IdClienteFornecedor { get; set; }
        [Column]
        public int? IdUnidadeDeNegocio { get; set; }
        [Column]
        public int? IdCentroDeCusto { get; set; }
        [Column]
        public string Historico { get; set; }
        [Column]
        public decimal Valor { get; set; }

        #region IEqualityComparer<ViewCreditoDeContaAReceber> Membros
        /// <summary>
        /// Two rows are equal when IdContaAReceber, IdLancamento and IdPartida all match. The other
        /// columns are ignored.
        /// </summary>
        public bool Equals(ViewCreditoDeContaAReceber item1, ViewCreditoDeContaAReceber item2)
        {
            return item1.IdContaAReceber == item2.IdContaAReceber &&
                item1.IdLancamento == item2.IdLancamento &&
                item1.IdPartida == item2.IdPartida;
        }

        public int GetHashCode(ViewCreditoDeContaAReceber item)
        {
            // XORs the same three ids, so equal rows always hash alike. Any reordering of the
            // three values also gives the same hash.
            return item.IdContaAReceber ^ item.IdLancamento ^ item.IdPartida;
        }

        #endregion
    }
}
