/*
 * Reads view_logContabil rows holding a decimal Valor for each DataReferencia, IdContaContabil and
 * IdEmpresa, with an optional cost center and business unit, Natureza and Operacao. MaiorId is a
 * plain int column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_logContabil")]
	public class ViewLogContabil {
		/// <summary>
		/// UpdateCheck.Never leaves each of these columns out of the optimistic-concurrency
		/// comparison that LINQ to SQL builds for an update.
		/// </summary>
		[Column(UpdateCheck=UpdateCheck.Never)]
		public DateTime DataReferencia { get; set; }
		[Column(UpdateCheck=UpdateCheck.Never)]
		public int IdContaContabil { get; set; }
		[Column(UpdateCheck=UpdateCheck.Never)]
		public int IdEmpresa { get; set; }
		[Column(UpdateCheck=UpdateCheck.Never)]
		public int? IdCentroDeCusto { get; set; }
		[Column(UpdateCheck=UpdateCheck.Never)]
		public int? IdUnidadeDeNegocio { get; set; }
		[Column(UpdateCheck=UpdateCheck.Never)]
		public string Natureza { get; set; }
		[Column(UpdateCheck=UpdateCheck.Never)]
		public string Operacao { get; set; }
		[Column(UpdateCheck=UpdateCheck.Never)]
		public int MaiorId { get; set; }
		[Column(UpdateCheck=UpdateCheck.Never)]
		public decimal Valor { get; set; }
	}
}
