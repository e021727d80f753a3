/*
 * Reads view_estoqueAgricola rows: an int Quantidade for each IdCultura, IdUnidadeDeNegocio and
 * IdEmpresa, and each id comes with its name column. No primary key is mapped, so these rows are
 * read-only through LINQ to SQL.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_estoqueAgricola")]
	public class ViewEstoqueAgricola {
		[Column]
		public int IdCultura { get; set; }
		[Column]
		public string NomeDaCultura { get; set; }
		[Column]
		public int IdUnidadeDeNegocio { get; set; }
		[Column]
		public string NomeDaUnidadeDeNegocio { get; set; }
		[Column]
		public int IdEmpresa { get; set; }
		[Column]
		public string NomeDaEmpresa { get; set; }
		[Column]
		public int Quantidade { get; set; }
	}
}
