/*
 * Reads view_saldoAEntregarVendaDeGraos rows with VolumeNegociado, VolumeEntregue and
 * VolumeEmTransito for each crop, business unit and company. SaldoAEntregar is derived from these
 * in memory.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_saldoAEntregarVendaDeGraos")]
	public class ViewSaldoAEntregarVendaDeGraos {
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
		public int VolumeNegociado { get; set; }
		[Column]
		public int VolumeEntregue { get; set; }
		[Column]
		public int VolumeEmTransito { get; set; }
		/// <summary>
		/// Not clamped. For example, negotiated 1000, delivered 600 and in transit 300 gives 100,
		/// but with 800 delivered it gives -100. It is unmapped, so it can't appear in a query
		/// translated to SQL.
		/// </summary>
		public int SaldoAEntregar { get { return this.VolumeNegociado - this.VolumeEntregue - this.VolumeEmTransito; } }
	}
}
