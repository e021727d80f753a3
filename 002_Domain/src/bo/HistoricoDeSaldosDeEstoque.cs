/*
 * Keeps a date-ordered history of stock movements for one item at one location and turns them into
 * running quantity and value balances. Valida then rejects the history if any balance in the
 * checked period is negative. Calcula must run before Valida, because Valida only reads the
 * QuantidadeSaldo values that Calcula writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.bo {
	public class HistoricoDeSaldosDeEstoque {

		public String NomeDoLocal { get; set; }

		public String NomeDoItem { get; set; }

		public SortedList<DateTime, Saldo> Saldos { get; set; }

		public HistoricoDeSaldosDeEstoque() {
			Saldos = new SortedList<DateTime, Saldo>();
		}

		public void Calcula() {
			if (!Saldos.Any())
				return;

			var saldoAnterior = new Saldo();

			// SortedList enumerates in date-key order, so each balance builds on the one before
			// it; for example, movements of +10 and then -4 give balances of 10 and 6.
			foreach (var saldo in Saldos) {
				saldo.Value.QuantidadeSaldo = saldoAnterior.QuantidadeSaldo + saldo.Value.QuantidadeMovimentada;
				saldo.Value.ValorSaldo = saldoAnterior.ValorSaldo + saldo.Value.ValorMovimentado;
				saldoAnterior = saldo.Value;
			}
		}

		public void Valida(DateTime dataInicial) {
			if (!Saldos.Any())
				return;

			var saldosValidos = Saldos.Values.Where(s => s.DataReferencia >= dataInicial).OrderBy(s => s.DataReferencia).ToList();

			// When no balance falls on or after dataInicial, the latest balance is still checked,
			// so a negative final stock is never missed.
			if (!saldosValidos.Any())
				saldosValidos = new List<Saldo> {Saldos.Last().Value};

			foreach (var saldo in saldosValidos) {
				if (saldo.QuantidadeSaldo >= 0) continue;

				var erro = $"Estoque insuficiente de {NomeDoItem} em {NomeDoLocal} no dia {saldo.DataReferencia.ToString("dd/MM/yyyy")}!";
				throw new Exception(erro);
			}
		}

		public class Saldo {

			private DateTime dataReferencia;

			public DateTime DataReferencia {
				get { return dataReferencia; }
				// Only the Kind is changed to Utc; the clock time itself is not converted.
				set { dataReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
			}

			public decimal QuantidadeMovimentada { get; set; }

			public decimal ValorMovimentado { get; set; }

			public decimal QuantidadeSaldo { get; set; }

			public decimal ValorSaldo { get; set; }

			public Saldo() {
			}

			public Saldo(DateTime dataReferencia, decimal quantidadeMovimentada, decimal valorMovimentado) {
				DataReferencia = dataReferencia;
				QuantidadeMovimentada = quantidadeMovimentada;
				ValorMovimentado = valorMovimentado;
			}
		}
	}
}
