/*
 * Reads view_ManutencaoDeAtivoFixo rows. Each row gives item data (IdItemDeImobilizado, Categoria,
 * Descricao, CodigoDeFrota, AnoDeFabricacao) with a dated Documento and its number,
 * TipoDeManutencao, Especialidade, and an optional LeituraHorimetro and ValorLiquido.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_ManutencaoDeAtivoFixo")]
	public class ViewManutencaoDeAtivoFixo {
		[Column]
		public int? IdItemDeImobilizado { get; set; }
		[Column]
		public string Categoria { get; set; }
		[Column]
		public string Descricao { get; set; }
		[Column]
		public string CodigoDeFrota { get; set; }
		[Column]
		public int? AnoDeFabricacao { get; set; }
		[Column]
		public string UnidadeDeNegocio { get; set; }
		[Column]
		public string Fazenda { get; set; }
		[Column]
		public DateTime Data { get; set; }
		[Column]
		public string Documento { get; set; }
		[Column]
		public int NumeroDoDocumento { get; set; }
		[Column]
		public string TipoDeManutencao { get; set; }
		[Column]
		public string Especialidade { get; set; }
		[Column]
		public decimal? LeituraHorimetro { get; set; }
		[Column]
		public string Especificacoes { get; set; }
		[Column]
		public decimal? ValorLiquido { get; set; }
		/// <summary>
		/// Not mapped, so the view never fills it and only code sets it. It can't be used in a
		/// query translated to SQL.
		/// </summary>
		public bool IsSummary { get; set; }
	}
}
