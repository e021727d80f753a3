/*
 * Reads view_especialidade as a single string column, Especialidade, per row.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_especialidade")]
	public class ViewEspecialidade {
		[Column]
		public string Especialidade { get; set; }
	}
}
