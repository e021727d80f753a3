/*
 * Carries one client's identity and an optional final date for a summary of scheduled obligations.
 */
using System;

namespace Domain.dto
{
	public class ResumoDeObrigacoesAgendadasDTO
	{
		public int IdCliente { get; set; }
		public string NomeDoCliente { get; set; }
		public string CnpjCpf { get; set; }
		public DateTime? DataFinal { get; set; }
	}
}
