/*
 * Carries filter values: optional start and end dates stored as UTC, a result-criterion string, a
 * degree id, company ids and a flag for accounts without balance. Copia copies one instance into
 * another, and Clona builds a new instance and fills it through Copia. Unlike the DTOBase types,
 * it raises no change notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.dto
{
    public class FiltroDoBalanceteDTO
    {
        #region Constants

        /// <summary>
        /// Custos de produção de um relatório sobre o balancete.
        /// </summary>
        public const String ApuracaoDoResultadoPorCustosDeProducao = "Custos de Produção";

        /// <summary>
        /// Custos dos produtos vendidos de um relatório sobre o balancete.
        /// </summary>
        public const String ApuracaoDoResultadoPorCPV = "Custos dos Produtos Vendidos";

        #endregion

        #region Attributes

        private DateTime? dataInicial;
        private DateTime? dataFinal;

        #endregion

        #region Public Properties

        public DateTime? DataInicial
        {
            get { return this.dataInicial; }
            // A non-null date is relabelled as UTC without shifting its clock time; null stays
            // null. Every assignment is stored, with no equality check.
            set { this.dataInicial = (value != null ? DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc) : (DateTime?)null); }
        }

        public DateTime? DataFinal
        {
            get { return this.dataFinal; }
            set { this.dataFinal = (value != null ? DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc) : (DateTime?)null); }
        }

        /// <summary>
        /// Free text: nothing in this class checks it against the two constants above.
        /// </summary>
        public String CriterioDeApuracaoDoResultado { get; set; }

        public int IdGrau { get; set; }

        public List<int> IdsEmpresas { get; set; }

        public Boolean IncluirContasSemSaldo { get; set; }

        #endregion

        #region Public Static Methods

        public static void Copia(FiltroDoBalanceteDTO origem, FiltroDoBalanceteDTO destino)
        {
            destino.DataFinal = origem.DataFinal;
            destino.DataInicial = origem.DataInicial;
            destino.IdGrau = origem.IdGrau;
            // ToList gives destino its own list, so later edits to either list leave the other
            // alone. It throws ArgumentNullException when origem.IdsEmpresas is null, after the
            // three fields above have already been written.
            destino.IdsEmpresas = origem.IdsEmpresas.ToList();
            destino.IncluirContasSemSaldo = origem.IncluirContasSemSaldo;
            destino.CriterioDeApuracaoDoResultado = origem.CriterioDeApuracaoDoResultado;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The clone shares only the immutable criterion string with this instance. Dates, ids and
        /// the flag are values, and the list is new.
        /// </summary>
        public FiltroDoBalanceteDTO Clona()
        {
            FiltroDoBalanceteDTO novo = new FiltroDoBalanceteDTO();
            FiltroDoBalanceteDTO.Copia(this, novo);
            return novo;
        }

        #endregion
    }
}
