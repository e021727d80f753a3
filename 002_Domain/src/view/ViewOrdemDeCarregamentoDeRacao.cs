/*
 * Reads view_ordemDeCarregamentoDeRacao rows, pairing an IdOrdem with an int Quantidade.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_ordemDeCarregamentoDeRacao")]
	public class ViewOrdemDeCarregamentoDeRacao {
		[Column]
		public int IdOrdem { get; set; }
		[Column]
		public int Quantidade { get; set; }
	}
}
