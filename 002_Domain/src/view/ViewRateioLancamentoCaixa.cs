/*
 * Reads view_rateioLancamentoCaixa rows with separate ValorDebitos and ValorCreditos for an
 * IdEmpresa, IdAnoAgricola, IdCentroDeCusto, IdContaContabil and DataReferencia. All ids are
 * non-nullable, so every row read must carry them.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_rateioLancamentoCaixa")]
	public class ViewRateioLancamentoCaixa {
		[Column]
		public int IdEmpresa { get; set; }
		[Column]
		public int IdAnoAgricola { get; set; }
		[Column]
		public int IdCentroDeCusto { get; set; }
		[Column]
		public int IdContaContabil { get; set; }
		[Column]
		public DateTime DataReferencia { get; set; }
		[Column]
		public decimal ValorDebitos { get; set; }
		[Column]
		public decimal ValorCreditos { get; set; }
	}
}
