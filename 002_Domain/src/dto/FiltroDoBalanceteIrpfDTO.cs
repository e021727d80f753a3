/*
 * Holds a required start and end date, a degree id, company ids and a flag for accounts without
 * balance. Every date assigned through the setters is marked UTC, and Clona duplicates an instance
 * through Copia.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.dto
{
    public class FiltroDoBalanceteIRPFDTO
    {
        #region Attributes

        private DateTime dataInicial;
        private DateTime dataFinal;

        #endregion


        #region Public Properties

        public DateTime DataInicial
        {
            get { return this.dataInicial; }
            // A date never assigned keeps default(DateTime) with Kind Unspecified; only values
            // passing through this setter become UTC.
            set { this.dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
        }

        public DateTime DataFinal
        {
            get { return this.dataFinal; }
            set { this.dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
        }

        public int IdGrau { get; set; }

        public List<int> IdsEmpresas { get; set; }

        public Boolean IncluirContasSemSaldo { get; set; }

        #endregion

        #region Public Static Methods

        public static void Copia(FiltroDoBalanceteIRPFDTO origem, FiltroDoBalanceteIRPFDTO destino)
        {
            destino.DataFinal = origem.DataFinal;
            destino.DataInicial = origem.DataInicial;
            destino.IdGrau = origem.IdGrau;
            // Throws ArgumentNullException when origem.IdsEmpresas is null, leaving destino with
            // the dates and degree already copied.
            destino.IdsEmpresas = origem.IdsEmpresas.ToList();
            destino.IncluirContasSemSaldo = origem.IncluirContasSemSaldo;
        }

        #endregion

        #region Public Methods

        public FiltroDoBalanceteIRPFDTO Clona()
        {
            FiltroDoBalanceteIRPFDTO novo = new FiltroDoBalanceteIRPFDTO();
            FiltroDoBalanceteIRPFDTO.Copia(this, novo);
            return novo;
        }

        #endregion
    }
}
