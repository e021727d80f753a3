using System;
using System.Data.Linq.Mapping;

namespace Domain.view {
	/// <summary>
	/// Read-only row of view_geracaoDeCaixa: cash moved through a current account on a date, with the
	/// accounting group it is posted to.
	/// </summary>
	[Table(Name="view_geracaoDeCaixa")]
	public class ViewGeracaoDeCaixa {
		[Column]
		public int IdEmpresa { get; set; }
		[Column]
		public int IdContaCorrente { get; set; }
		[Column]
		public DateTime Data { get; set; }
		[Column]
		public string Natureza { get; set; }
		[Column]
		public int IdGrupoContabil { get; set; }
		[Column]
		public string NomeDoGrupoContabil { get; set; }
		[Column]
		public decimal Valor { get; set; }
	}
}
