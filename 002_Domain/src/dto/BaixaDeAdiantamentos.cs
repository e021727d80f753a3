/*
 * Plain container of ids, amounts, user, history text and a list of LancamentoContabilBO.Partida
 * debits; only Data does any work, relabeling each assigned date as UTC.
 */
using System;
using System.Collections.Generic;
using Domain.bo;

namespace Domain.dto
{
    public class BaixaDeAdiantamentos
    {
        private DateTime data;

        public Int32 IdContaDeAdiantamento { get; set; }

        public DateTime Data
        {
            get { return this.data; }
            // SpecifyKind only relabels the kind without shifting the clock, so 08:00 stays 08:00,
            // now marked UTC.
            set { this.data = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
        }

        public Int32 IdAnoAgricola { get; set; }

        public decimal Valor { get; set; }

        public decimal ValorMaximo { get; set; }

        public Int32 IdContaContabilCredito { get; set; }

        public Int32 IdContaContabilDebito { get; set; }

        public Int32 IdUsuario { get; set; }

        public DateTime DataEHora { get; set; }

        public String Historico { get; set; }

        public List<LancamentoContabilBO.Partida> Debitos { get; set; }
    }
}
