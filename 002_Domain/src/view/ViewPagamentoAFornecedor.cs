/*
 * Reads view_pagamentoAFornecedor rows: a dated decimal Valor with supplier, company and
 * current-account names, plus Origem, Situacao and NumeroDoDocumento.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_pagamentoAFornecedor")]
	public class ViewPagamentoAFornecedor {
		/// <summary>
		/// IdContaAPagar, IdFornecedor and DataVencimento are nullable, so rows with NULL in those
		/// columns load as null rather than failing.
		/// </summary>
		[Column]
		public int? IdContaAPagar { get; set; }
		[Column]
		public int? IdFornecedor { get; set; }
		[Column]
		public string NomeDoFornecedor { get; set; }
		[Column]
		public DateTime Data { get; set; }
		[Column]
		public string NomeDaEmpresa { get; set; }
		[Column]
		public string NomeDaContaCorrente { get; set; }
		[Column]
		public decimal Valor { get; set; }
		[Column]
		public DateTime? DataVencimento { get; set; }
		[Column]
		public string Origem { get; set; }
		[Column]
		public string Situacao { get; set; }
		[Column]
		public string NumeroDoDocumento { get; set; }
	}
}
