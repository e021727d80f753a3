using System;
using System.Data.Linq.Mapping;

namespace Domain.view {
	/// <summary>
	/// Read-only row of view_razao: one posting of a ledger account with its entry, origin, period,
	/// cost centre, business unit, party and link.
	/// </summary>
	[Table(Name="view_razao")]
	public class ViewRazao {
		[Column]
		public int IdLancamento { get; set; }
		[Column]
		public int IdContaContabil { get; set; }
		[Column]
		public int IdEmpresa { get; set; }
		[Column]
		public int IdAnoAgricola { get; set; }
		[Column]
		public DateTime DataReferencia { get; set; }
		[Column]
		public string Historico { get; set; }
		[Column]
		public string NumeroDocumento { get; set; }
		[Column]
		public string Natureza { get; set; }
		[Column]
		public decimal Valor { get; set; }
		[Column]
		public string Origem { get; set; }
		[Column]
		public bool IsPrevisao { get; set; }
		[Column]
		public int? IdCentroDeCusto { get; set; }
		[Column]
		public int? IdUnidadeDeNegocio { get; set; }
		[Column]
		public int? IdClienteFornecedor { get; set; }
		[Column]
		public string TipoDeVinculo { get; set; }
		[Column]
		public int? IdVinculo { get; set; }
	}
}
