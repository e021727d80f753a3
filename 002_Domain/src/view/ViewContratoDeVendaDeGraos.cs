using System;
using System.Data.Linq.Mapping;

namespace Domain.view {
	/// <summary>
	/// Read-only row of view_contratoDeVendaDeGraos: per grain sale contract, the volumes delivered,
	/// in transit, invoiced and fixed per pricing component, the amounts invoiced, received and
	/// advanced, and the average fixed prices.
	/// </summary>
	[Table(Name="view_contratoDeVendaDeGraos")]
	public class ViewContratoDeVendaDeGraos {
		[Column]
		public int IdContrato { get; set; }
		[Column]
		public int VolumeEntregue { get; set; }
		[Column]
		public int VolumeEmTransito { get; set; }
		[Column]
		public int VolumeFaturado { get; set; }
		[Column]
		public decimal ValorAdiantamentos { get; set; }
		[Column]
		public decimal ValorBrutoFaturado { get; set; }
		[Column]
		public decimal ValorLiquidoFaturado { get; set; }
		[Column]
		public decimal ValorPrincipalRecebido { get; set; }
		[Column]
		public decimal ValorLiquidoRecebido { get; set; }
		[Column]
		public int VolumeFixadoCBOT { get; set; }
		[Column]
		public int VolumeFixadoPremio { get; set; }
		[Column]
		public int VolumeFixadoCustos { get; set; }
		[Column]
		public int VolumeFixadoCambio { get; set; }
		[Column]
		public int VolumeFixadoFlatDolares { get; set; }
		[Column]
		public int VolumeFixadoFlatReais { get; set; }
		[Column]
		public decimal ValorMedioCBOT { get; set; }
		[Column]
		public decimal ValorMedioPremio { get; set; }
		[Column]
		public decimal ValorMedioCustos { get; set; }
		[Column]
		public decimal ValorMedioCambio { get; set; }
		[Column]
		public decimal ValorMedioFlatDolares { get; set; }
		[Column]
		public decimal ValorMedioFlatReais { get; set; }
	}
}
