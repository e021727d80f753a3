/*
 * Maps each column of the view to the property of the same name through LINQ to SQL attributes, so
 * a query on this class returns one object per row and stays read-only.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view {
	/// <summary>
	/// Read-only row of view_vendaAFaturar: one delivered sale not yet invoiced, with its crop
	/// year, client, company, product, quantity and price.
	/// </summary>
	[Table(Name="view_vendaAFaturar")]
	public class ViewVendaAFaturar {
		[Column]
		public int IdEmpresa { get; set; }
		[Column]
		public string NomeDaEmpresa { get; set; }
		[Column]
		public int IdAnoAgricola { get; set; }
		[Column]
		public string NomeDoAnoAgricola { get; set; }
		[Column]
		public int IdCliente { get; set; }
		[Column]
		public string NomeDoCliente { get; set; }
		/// <summary>
		/// Nullable, so a sale with no contract reads back as null rather than 0; compare with
		/// null, not zero.
		/// </summary>
		[Column]
		public int? IdContrato { get; set; }
		[Column]
		public string TipoDeOrigem { get; set; }
		[Column]
		public int IdOrigem { get; set; }
		[Column]
		public DateTime DataDaOperacao { get; set; }
		[Column]
		public string TipoDeDocumento { get; set; }
		[Column]
		public string NumeroDoDocumento { get; set; }
		[Column]
		public string NomeDoItemDeEstoque { get; set; }
		[Column]
		public decimal Quantidade { get; set; }
		[Column]
		public string UnidadeDeMedida { get; set; }
		[Column]
		public decimal PrecoUnitario { get; set; }
		[Column]
		public decimal ValorTotal { get; set; }
	}
}
