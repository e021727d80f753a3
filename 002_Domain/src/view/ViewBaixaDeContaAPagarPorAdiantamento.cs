/*
 * Reads rows of a database view that lists account-payable settlements made through advances. Each
 * row gives an entry, its split, the company, year, date, ledger account, optional business unit
 * and cost center, and an amount. It uses plain auto-properties with no change notification.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name="view_baixaDeContaAPagarPorAdiantamento")]
    public class ViewBaixaDeContaAPagarPorAdiantamento
    {
        [Column]
        public int IdLancamento { get; set; }
        [Column]
        public int IdPartida { get; set; }
        [Column]
        public int IdEmpresa { get; set; }
        [Column]
        public int IdAnoAgricola { get; set; }
        [Column]
        public DateTime DataReferencia { get; set; }
        [Column]
        public int IdContaContabil { get; set; }
        [Column]
        public int? IdUnidadeDeNegocio { get; set; }
        /// <summary>
        /// No Name is given, so the lowercase member name is used as the column name.
        /// </summary>
        [Column]
        public int? idCentroDeCusto { get; set; }
        [Column]
        public string Classificacao { get; set; }
        [Column]
        public string NomeDaContaContabil { get; set; }
        /// <summary>
        /// Null means the ledger account has no reduced code in the view.
        /// </summary>
        [Column]
        public int? CodigoReduzido { get; set; }
        [Column]
        public decimal Valor { get; set; }
    }
}
