/*
 * Reads view_colheitaProjetada rows into auto-properties, each taking the column of the same name:
 * an int Quantidade for each IdAnoAgricola with its Safra, IdCultura, IdUnidadeDeNegocio and
 * IdEmpresa, and each id comes with its name. No primary key is mapped, so LINQ to SQL can read
 * these rows but not insert, update or delete them.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_colheitaProjetada")]
	public class ViewColheitaProjetada {
		[Column]
		public int IdAnoAgricola { get; set; }
		[Column]
		public string Safra { get; set; }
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
