/*
 * Reads view_recebimentoDeTitulo rows for an IdContaAReceber, shaped like ViewPagamentoDeTitulo.
 * Each row carries DataDoUltimoRecebimento and the decimal amounts ValorPrincipal, ValorDosJuros,
 * ValorDaMulta, ValorDeOutrosAcrescimos, ValorDaVariacaoCambial and ValorDosDescontos alongside
 * ValorRecebido.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_recebimentoDeTitulo")]
	public class ViewRecebimentoDeTitulo {
		[Column]
		public int IdContaAReceber { get; set; }
		[Column]
		public DateTime DataDoUltimoRecebimento { get; set; }
		[Column]
		public decimal ValorPrincipal { get; set; }
		[Column]
		public decimal ValorDosJuros { get; set; }
		[Column]
		public decimal ValorDaMulta { get; set; }
		[Column]
		public decimal ValorDeOutrosAcrescimos { get; set; }
		[Column]
		public decimal ValorDaVariacaoCambial { get; set; }
		[Column]
		public decimal ValorDosDescontos { get; set; }
		[Column]
		public decimal ValorRecebido { get; set; }
	}
}
