/*
 * Reads View_ContaAPagarDeOrdemDeCompra rows, pairing an IdOrdem with a Valor held as a
 * whole-number int.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="View_ContaAPagarDeOrdemDeCompra")]
	public class ViewContaAPagarDeOrdemDeCompra {
		[Column]
		public int IdOrdem { get; set; }
		[Column]
		public int Valor { get; set; }
	}
}
