/*
 * Tracks a current-account balance and its future movement for a reference date, and derives the
 * projected balance as their sum. Each setter returns early when the value is unchanged and
 * otherwise raises PropertyChanged through the base class, so bindings refresh only on real
 * changes. Setting either amount also notifies the projected balance, because that property has no
 * setter of its own to raise it.
 */
using System;

namespace Domain.dto
{
    public class ProjecaoDeSaldoEmContaCorrenteDTO : DTOBase
    {
        private DateTime dataDeReferencia;
        private int idContaCorrente;
        private decimal valorDoSaldoAtual;
        private decimal valorDaMovimentacaoFutura;

        public int IdContaCorrente
        {
            get
            {
                return idContaCorrente;
            }
            set
            {
                if (idContaCorrente == value) { return; }
                idContaCorrente = value;
                this.OnPropertyChanged("IdContaCorrente");
            }
        }

        public DateTime DataDeReferencia
        {
            get
            {
                return dataDeReferencia;
            }
            set
            {
                // DateTime.Equals compares ticks only, so a value with the same ticks but a
                // different Kind returns here without being relabeled.
                if (
                    DateTime.Equals(dataDeReferencia, value)
                )
                {
                    return;
                }
                // SpecifyKind keeps the clock value and only marks it as UTC; no time-zone
                // conversion takes place.
                dataDeReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeReferencia");
            }
        }

        public decimal ValorDoSaldoAtual
        {
            get
            {
                return valorDoSaldoAtual;
            }
            set
            {
                if (
                    decimal.Equals(valorDoSaldoAtual, value)
                )
                {
                    return;
                }
                valorDoSaldoAtual = value;
                OnPropertyChanged("ValorDoSaldoProjetado");
                OnPropertyChanged("ValorDoSaldoAtual");
            }
        }

        public decimal ValorDaMovimentacaoFutura
        {
            get
            {
                return valorDaMovimentacaoFutura;
            }
            set
            {
                if (
                    decimal.Equals(valorDaMovimentacaoFutura, value)
                )
                {
                    return;
                }
                valorDaMovimentacaoFutura = value;
                OnPropertyChanged("ValorDoSaldoProjetado");
                OnPropertyChanged("ValorDaMovimentacaoFutura");
            }
        }

        /// <summary>
        /// For example, a balance of 1000 with future movements of -250 projects 750.
        /// </summary>
        public decimal ValorDoSaldoProjetado { get { return ValorDoSaldoAtual + ValorDaMovimentacaoFutura; } }
    }
}
