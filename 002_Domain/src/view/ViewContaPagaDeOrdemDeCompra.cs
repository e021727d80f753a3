/*
 * Reads View_ContaPagaDeOrdemDeCompra rows, pairing an IdOrdem with a decimal ValorPago.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="View_ContaPagaDeOrdemDeCompra")]
	public class ViewContaPagaDeOrdemDeCompra {
		[Column]
		public int IdOrdem { get; set; }
		[Column]
		public decimal ValorPago { get; set; }
	}
}
