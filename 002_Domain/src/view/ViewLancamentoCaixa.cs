/*
 * Reads view_LancamentoCaixa rows, each naming an IdContaContabil and a counterpart
 * IdContraPartida with their classification, name and reduced code. Each row also carries company,
 * current account, date, origin and Historico text. Amounts come in ValorEntrada or ValorSaida,
 * both nullable.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_LancamentoCaixa")]
	public class ViewLancamentoCaixa {
		[Column]
		public int IdEmpresa { get; set; }
		[Column]
		public int IdContaCorrente { get; set; }
		[Column]
		public string TipoDeConta { get; set; }
		[Column]
		public DateTime DataReferencia { get; set; }
		[Column]
		public int IdMovimentacao { get; set; }
		[Column]
		public int IdLancamentoContabil { get; set; }
		[Column]
		public string NomeFavorecido { get; set; }
		[Column]
		public string Natureza { get; set; }
		[Column]
		public int IdContaContabil { get; set; }
		/// <summary>
		/// IdUnidadeDeNegocio and IdCentroDeCusto are nullable, so NULL in those columns loads as
		/// null. The non-nullable int members need a value in every row read.
		/// </summary>
		[Column]
		public int? IdUnidadeDeNegocio { get; set; }
		[Column]
		public int? IdCentroDeCusto { get; set; }
		[Column]
		public int IdAnoAgricola { get; set; }
		[Column]
		public string Classificacao { get; set; }
		[Column]
		public string NomeDaContaContabil { get; set; }
		[Column]
		public int CodigoReduzido { get; set; }
		[Column]
		public int IdContraPartida { get; set; }
		[Column]
		public string ClassificacaoContraPartida { get; set; }
		[Column]
		public string NomeDaContraPartida { get; set; }
		[Column]
		public int CodigoReduzidoDaContraPartida { get; set; }
		[Column]
		public string Origem { get; set; }
		[Column]
		public string Historico { get; set; }
		[Column]
		public decimal? ValorEntrada { get; set; }
		[Column]
		public decimal? ValorSaida { get; set; }
	}
}
