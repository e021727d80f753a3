using System.Data.Linq.Mapping;

namespace Domain.view {
	/// <summary>
	/// Read-only row of View_SaldoDeOrdemDeCompra: per item of a purchase order, the quantity
	/// ordered and the quantity received so far.
	/// </summary>
	[Table(Name="View_SaldoDeOrdemDeCompra")]
	public class View_SaldoDeOrdemDeCompra {
		[Column]
		public int IdOrdem { get; set; }
		[Column]
		public string Nome { get; set; }
		[Column]
		public decimal QuantidadeOrdem { get; set; }
		[Column]
		public decimal QuantidadeRecebida { get; set; }
	}
}
