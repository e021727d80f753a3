/*
 * Reads view_pagamentoDeTitulo rows for an IdContaAPagar. Each row carries DataDoUltimoPagamento
 * and the decimal amounts ValorPrincipal, ValorDosJuros, ValorDaMulta, ValorDeOutrosAcrescimos,
 * ValorDaVariacaoCambial and ValorDosDescontos alongside ValorPago. Nothing is summed here; each
 * amount is taken as read from its column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_pagamentoDeTitulo")]
	public class ViewPagamentoDeTitulo {
		[Column]
		public int IdContaAPagar { get; set; }
		[Column]
		public DateTime DataDoUltimoPagamento { get; set; }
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
		public decimal ValorPago { get; set; }
	}
}
