using System;
using System.Data.Linq.Mapping;

namespace Domain.view {
	/// <summary>
	/// Read-only row of View_ImpostoPorFazendaECultura: tax on the budgeted gross revenue of one farm
	/// and crop, per crop year, budget version and season.
	/// </summary>
	[Table(Name="View_ImpostoPorFazendaECultura")]
	public class View_ImpostoPorFazendaECultura {
		[Column]
		public int IdAnoAgricola { get; set; }
		[Column]
		public int IdVersao { get; set; }
		[Column]
		public string Safra { get; set; }
		[Column]
		public int IdFazenda { get; set; }
		[Column]
		public string NomeDaFazenda { get; set; }
		[Column]
		public int? IdCultura { get; set; }
		[Column]
		public string NomeDaCultura { get; set; }
		[Column]
		public decimal ReceitaBruta { get; set; }
		[Column]
		public decimal Aliquota { get; set; }
		[Column]
		public decimal PercBaseDeCalculo { get; set; }
		[Column]
		public decimal PercDasVendas { get; set; }
		[Column]
		public decimal ValorDoImposto { get; set; }
	}
}
