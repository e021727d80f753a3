/*
 * Holds the values of one service settlement: supplier, service total, advance account and
 * balance, deduction, amount to pay, two settlement-mode flags and an optional current account.
 */
using System;

namespace Domain.dto
{
    public class LiquidacaoDeServico
    {
        private DateTime data;
        public DateTime Data
        {
            get{ return this.data;}
            // Marks any assigned date as UTC without converting its clock value, so 10:00 stays
            // 10:00 but with Kind set to Utc.
            set{ this.data = DateTime.SpecifyKind(value, DateTimeKind.Utc);}
        }
        public int IdAnoAgricola { get; set; }
        public string NomeDoFornecedor { get; set; }
        public decimal ValorTotalDoServico { get;set; }
        public int IdContaDeAdiantamento { get; set; }
        public decimal SaldoDeAdiantamentos { get; set; }
        public decimal Deducao { get; set; }
        public decimal ValorAPagar { get; set; }
        public bool IsLiquidacaoPagamentoImediato { get; set; }
        public bool IsLiquidacaoContasAPagar { get; set; }
        public int? IdContaCorrente { get; set; }
    }
}
