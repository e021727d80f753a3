/*
 * Reads view_contabilizacaoDeContaAPagar rows, each giving a decimal ValorContabilizado for an
 * IdContaAPagar and a Tipo string.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_contabilizacaoDeContaAPagar")]
	public class ViewContabilizacaoDeContaAPagar {
		[Column]
		public int IdContaAPagar { get; set; }
		[Column]
		public string Tipo { get; set; }
		[Column]
		public decimal ValorContabilizado { get; set; }
	}
}
