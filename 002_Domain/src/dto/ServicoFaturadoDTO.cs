/*
 * Flat record of one billed service line, with its receipt, invoice, client, dates, the invoice
 * total and the amount received.
 */
using System;

namespace Domain.dto
{
	public class ServicoFaturadoDTO
	{
		public int IdRecibo { get; set; }
		public int IdFatura { get; set; }
		public DateTime DataDeFaturamento { get; set; }
		public DateTime DataDeVencimento { get; set; }
		public string NomeDoCliente { get; set; }
		public string DescricaoDoServico { get; set; }
		public decimal ValorDoServico { get; set; }
		public decimal ValorTotalDaFatura { get; set; }
		public decimal ValorRecebido { get; set; }
	}
}
