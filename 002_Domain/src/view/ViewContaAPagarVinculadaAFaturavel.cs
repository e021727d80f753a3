/*
 * Maps rows of the database view view_ContaAPagarVinculadaAFaturavel through LINQ to SQL
 * attributes, with one property per column of the same name. Each row carries a payable with its
 * company, client, supplier and document data, together with paid, invoiced, authorized, pending,
 * advance and invoice amounts.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name = "view_ContaAPagarVinculadaAFaturavel")]
    public class ViewContaAPagarVinculadaAFaturavel
    {
        /// <summary>
        /// No member is marked IsPrimaryKey, so LINQ to SQL can query these rows but will not
        /// insert, update or delete them.
        /// </summary>
        [Column]
        public int IdContaAPagar { get; set; }
        [Column]
        public int IdEmpresa { get; set; }
        [Column]
        public string NomeDaEmpresa { get; set; }
        [Column]
        public int IdCliente { get; set; }
        [Column]
        public string NomeDoCliente { get; set; }
        [Column]
        public string NomeDoFornecedor { get; set; }
        [Column]
        public string CnpjDoFornecedor { get; set; }
        [Column]
        public string NumeroDocumento { get; set; }
        [Column]
        public string NumeroDoPedido { get; set; }
        [Column]
        public DateTime DataEmissao { get; set; }
        [Column]
        public DateTime DataVencimento { get; set; }
        [Column]
        public string NumeroParcela { get; set; }
        [Column]
        public decimal ValorPrincipal { get; set; }
        [Column]
        public decimal ValorPago { get; set; }
        /// <summary>
        /// This is the only nullable date, so a row may lack it. A null in any non-nullable column
        /// makes materialization throw.
        /// </summary>
        [Column]
        public DateTime? DataDoUltimoPagamento { get; set; }
        [Column]
        public decimal ValorFaturado { get; set; }
        [Column]
        public decimal ValorFaturamentoAutorizado { get; set; }
        [Column]
        public decimal ValorAguardandoAutorizacao { get; set; }
        [Column]
        public decimal ValorAguardandoEncaminhamento { get; set; }
        [Column]
        public decimal ValorRecebidoPorAdiantamento { get; set; }
        [Column]
        public decimal ValorBrutoNotasFiscais { get; set; }
        [Column]
        public decimal ValorLiquidoNotasFiscais { get; set; }
    }
}
