/*
 * Holds one bank statement line and its movements. The date is stored as Utc, and the sign of
 * Valor gives both the absolute amount and the direction.
 */
using System;
using System.ComponentModel;
using Domain.entity;

namespace Domain.dto
{   
    public class LancamentoBancarioDTO
    {
        private DateTime data;

        public DateTime Data
        {
            get { return data; }
            set { data = DateTime.SpecifyKind(value,
                DateTimeKind.Utc);}
        }
        public string Documento { get; set; }
        public string Historico { get; set; }
        public decimal Valor { get; set; }
        public string Saldo { get; set; }
        public string Situacao { get; set; }
        public int IdMovimentacaoFinanceira { get; set; }

        /// <summary>
        /// Example: a Valor of -150 gives 150 here and "SAIDA" from Natureza. A Valor of zero
        /// counts as an entry.
        /// </summary>
        public decimal ValorAbsoluto
        {
            get
            {
                return Valor >= 0 ? Valor : -Valor;
            }
        }
        public string Natureza {
            get
            {
                return Valor >= 0 ? "ENTRADA" : "SAIDA";
            }
        }

        public BindingList<MovimentacaoFinanceira> Movimentacoes { get; set; }
    }
}
