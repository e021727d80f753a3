/*
 * Describes a cash book report: the nested Filtro selects companies and a date range, and the
 * report carries company names, period text and a bindable list of Detalhe rows. Each Detalhe is
 * one accounting entry with its account, optional business unit and cost center, counterpart
 * account, history, optional entry and exit amounts and a running balance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Domain.dto
{
    public class LivroCaixa
    {
        public class Filtro
        {
            /// <summary>
            /// Not initialized, so it is null until a caller assigns a list.
            /// </summary>
            public List<int> IdsEmpresas { get; set; }

            private DateTime dataInicial;
            public DateTime DataInicial
            {
                get { return this.dataInicial; }
                // Both ends of the range, and each Detalhe's DataReferencia, are relabeled as UTC
                // without shifting their ticks.
                set { this.dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
            }

            private DateTime dataFinal;
            public DateTime DataFinal
            {
                get { return this.dataFinal; }
                set { this.dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
            }
        }

        public string NomesDasEmpresas { get; set; }
        public string Periodo { get; set; }
        public BindingList<Detalhe> Detalhes { get; set; }
        public class Detalhe
        {
            public int IdLancamentoContabil { get; set; }
            private DateTime dataReferencia;
            public DateTime DataReferencia
            {
                get { return this.dataReferencia; }
                set { this.dataReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
            }

            public string NomeFavorecido { get; set; }
            public int IdContaContabil { get; set; }
            public int CodigoReduzidoDaContaContabil { get; set; }
            public string ClassificacaoContabil { get; set; }
            public string NomeDaContaContabil { get; set; }
            /// <summary>
            /// Nullable, unlike the account and counterpart ids.
            /// </summary>
            public int? IdUnidadeDeNegocio { get; set; }
            public string NomeDaUnidadeDeNegocio { get; set; }
            public int? IdCentroDeCusto { get; set; }
            public string NomeDoCentroDeCusto { get; set; }
            public int IdContraPartida { get; set; }
            public int CodigoReduzidoDaContraPartida { get; set; }
            public string ClassificacaoDaContraPartida { get; set; }
            public string NomeDaContraPartida { get; set; }
            public string Historico { get; set; }
            public decimal? ValorEntrada { get; set; }
            public decimal? ValorSaida { get; set; }
            public decimal ValorSaldo { get; set; }
        }
    }
}
