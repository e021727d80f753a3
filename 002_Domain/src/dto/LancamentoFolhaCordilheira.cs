/*
 * Flat record of one payroll accounting entry: branch, date, debit and credit account codes,
 * amount, history code and text, cost-center codes, a totalizer flag and optional separate debit
 * and credit values.
 */
using System;

namespace Domain.dto
{
    public class LancamentoFolhaCordilheira
    {
        public int Filial { get; set; }
        private DateTime data;
        public DateTime Data
        {
            get { return this.data; }
            // Stored with UTC kind and unchanged ticks.
            set { this.data = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
        }

        public int Debito { get; set; }
        public int Credito { get; set; }
        public decimal ValorDoLancamento { get; set; }
        public int CodigoDoHistorico { get; set; }
        public string Historico { get; set; }
        public int CodigoDoCentroDeCusto { get; set; }
        public int CodigoDoHistoricoDoCentroDeCusto { get; set; }
        public bool Totalizador { get; set; }
        public decimal? ValorDebito { get; set; }
        public decimal? ValorCredito { get; set; }
    }
}
