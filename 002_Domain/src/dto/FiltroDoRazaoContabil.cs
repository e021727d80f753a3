/*
 * Carries the criteria for a general-ledger query: a date range with switches for each end, an
 * optional account, lists of companies, cost centers, business units and agricultural years, and
 * forecast, apportionment and link options. The constructor and a field initializer set the
 * defaults a fresh filter starts with.
 */
using System;
using System.Collections.Generic;

namespace Domain.dto
{
    public class FiltroDoRazaoContabil
    {
        public FiltroDoRazaoContabil()
        {
            // A new filter considers the opening balance and starts with four empty id lists;
            // IdsVinculos is not created here and stays null until assigned.
            this.ConsiderarSaldoInicial = true;
            this.IdsEmpresas = new List<int>();
            this.IdsCentrosDeCustos = new List<int>();
            this.IdsUnidadesDeNegocios = new List<int>();
            this.IdsAnosAgricolas = new List<int>();
        }

        public bool ConsiderarSaldoInicial { get; set; }
        private DateTime dataInicial;
        public DateTime DataInicial
        {
            get { return this.dataInicial; }
            set
            {
                // Kind is forced to UTC without converting the ticks, as with DataFinal.
                this.dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc);
            }
        }

        private DateTime dataFinal;
        public DateTime DataFinal
        {
            get
            {
                return this.dataFinal;
            }
            set
            {
                this.dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc);
            }
        }
        public bool ConsiderarDataInicial { get; set; }
        public bool ConsiderarDataFinal { get; set; }
        public bool IncluirPrevisoes { get; set; }
        /// <summary>
        /// Rateios are included unless a caller turns them off.
        /// </summary>
        private bool incluirRateios = true;
        public bool IncluirRateios
        {
            get
            {
                return this.incluirRateios;
            }

            set
            {
                this.incluirRateios = value;
            }
        }

        public int? IdContaContabil { get; set; }
        public List<int> IdsEmpresas { get; set; }
        public List<int> IdsCentrosDeCustos { get; set; }
        public List<int> IdsUnidadesDeNegocios { get; set; }
        public List<int> IdsAnosAgricolas { get; set; }
        public string NomeDaContaContabil { get; set; }
        public int IdClienteFornecedor { get; set; }
        public string TipoDeVinculo { get; set; }
        public List<int> IdsVinculos { get; set; }
        public bool IncluirLancamentosSemUnidadeDefinida { get; set; }
    }
}
