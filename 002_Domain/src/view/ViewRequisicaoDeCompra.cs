/*
 * Reads view_requisicaoDeCompra rows giving, for an IdRequisicao, its NumeroDeItens, its
 * NumeroDeItensEmAberto and a SituacaoEstendida text.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_requisicaoDeCompra")]
	public class ViewRequisicaoDeCompra {
		[Column]
		public int IdRequisicao { get; set; }
		[Column]
		public int NumeroDeItens { get; set; }
		[Column]
		public int NumeroDeItensEmAberto { get; set; }
		[Column]
		public string SituacaoEstendida { get; set; }
	}
}
