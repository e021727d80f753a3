/*
 * Reads view_itemDeOrdemDeCompra rows, each combining order data such as IdOrdem,
 * DataDeElaboracao, company and supplier with one item's quantities, prices and received amounts.
 * Every Column property is filled from the column of the same name. Two members are not mapped:
 * SaldoAReceber is computed in memory, and IsTotal is only ever set by code, never by the query.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_itemDeOrdemDeCompra")]
	public class ViewItemDeOrdemDeCompra {
		[Column]
		public int IdOrdem { get; set; }
		/// <summary>
		/// IdItemDeOrdem and IdItemDeEstoque are nullable, so a row with NULL in those columns
		/// still loads, as null.
		/// </summary>
		[Column]
		public int? IdItemDeOrdem { get; set; }
		[Column]
		public DateTime DataDeElaboracao { get; set; }
		[Column]
		public string Titulo { get; set; }
		[Column]
		public int IdEmpresa { get; set; }
		[Column]
		public string NomeDaEmpresa { get; set; }
		[Column]
		public string NomeDoFornecedor { get; set; }
		[Column]
		public string EnderecoDeEntrega { get; set; }
		[Column]
		public string PrazoDeEntrega { get; set; }
		[Column]
		public string NumeroDoPedido { get; set; }
		[Column]
		public string NomeDaCultura { get; set; }
		[Column]
		public string NomeDaUnidadeDeNegocio { get; set; }
		[Column]
		public string ClassificacaoExtraContabil { get; set; }
		[Column]
		public string NomeDoGrupo { get; set; }
		[Column]
		public int? IdItemDeEstoque { get; set; }
		[Column]
		public string NomeDoItem { get; set; }
		[Column]
		public string Prioridade { get; set; }
		[Column]
		public string Aplicacao { get; set; }
		[Column]
		public string Destino { get; set; }
		[Column]
		public string CodigoDeFrota { get; set; }
		[Column]
		public string AbreviaturaDaUnidadeDeMedida { get; set; }
		[Column]
		public decimal Multiplo { get; set; }
		[Column]
		public decimal QuantidadePedida { get; set; }
		[Column]
		public decimal PrecoUnitario { get; set; }
		[Column]
		public decimal ValorBruto { get; set; }
		[Column]
		public decimal ValorDoDesconto { get; set; }
		[Column]
		public decimal ValorLiquido { get; set; }
		[Column]
		public decimal ValorDaMercadoriaRecebida { get; set; }
		[Column]
		public decimal QuantidadeRecebida { get; set; }
		/// <summary>
		/// Quantity still to receive, clamped at zero. For example, ordered 10 and received 4 gives
		/// 6, while ordered 10 and received 12 gives 0 instead of -2. It is not mapped, so it can't
		/// be used inside a query translated to SQL.
		/// </summary>
		public decimal SaldoAReceber { get { if ((this.QuantidadePedida - this.QuantidadeRecebida) <= 0) { return 0; } else { return this.QuantidadePedida - this.QuantidadeRecebida; } } }
		public bool IsTotal { get; set; }
	}
}
