/*
 * Carries the rows of a consolidated financial-movement report. Each Detail is either a movement
 * on a current account or a balance line flagged by IsSaldo and IsSaldoInicial.
 */
using System;
using System.Collections.Generic;

namespace Domain.dto
{
    public class RelatorioConsolidadoMovimentacaoFinanceiraDTO
    {
        /// <summary>
        /// The list starts empty, so callers can add rows without assigning Details first.
        /// </summary>
        private List<Detail> details = new List<Detail>();

        public List<Detail> Details
        {
            get { return details; }
            set { details = value; }
        }
        public class Detail
        {

            private Int32? idMovimentacao;

            public Int32? IdMovimentacao
            {
                get { return idMovimentacao; }
                set { idMovimentacao = value; }
            }
            /// <summary>
            /// Renders a missing movement id as an empty string instead of null; an id of 57
            /// becomes "57".
            /// </summary>
            public String idMovimentacaoString
            {
                get
                {
                    if (!idMovimentacao.HasValue) return String.Empty;
                    else
                        return idMovimentacao.ToString();
                }
            }
            public Int32 IdContaCorrente { get; set; }
            public DateTime? DataEmissao { get; set; }
            public DateTime? DataVencimento { get; set; }
            public String ContaCorrente { get; set; }
            public String Titular { get; set; }
            public String DePara { get; set; }
            public String Descricao { get; set; }
            public String Documento { get; set; }
            public Decimal? ValorEntrada { get; set; }
            public Decimal? ValorSaida { get; set; }
            public Decimal? ValorSaldo { get; set; }
            public Boolean IsSaldo { get; set; }
            public Boolean IsSaldoInicial { get; set; }
        }
    }
}
