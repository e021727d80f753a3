/*
 * Holds the data of a receivable write-off against an advance account: the receipts, company and
 * client names, and the balance before and after it.
 */
using System;
using System.Collections.Generic;
using Domain.entity;

namespace Domain.dto
{
    public class BaixaDeContaAReceberPorContaDeAdiantamentoDTO
    {
        private DateTime dataDaBaixa;

        public DateTime DataDaBaixa
        {
            get { return dataDaBaixa; }
            // SpecifyKind changes the label without converting the time, so 14:00 Local is stored
            // as 14:00 Utc.
            set { dataDaBaixa = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
        }

        public string NomeDaEmpresa { get; set; }
        public string NomeDoCliente { get; set; }
        public List<RecebimentoDeTitulo> Recebimentos { get; set; }
        public decimal SaldoAtual { get; set; }

        public decimal ValorTotalDosTitulos { get; set; }

        public decimal SaldoAposABaixa { get; set; }
    }
}
