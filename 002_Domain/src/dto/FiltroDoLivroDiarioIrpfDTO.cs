/*
 * Keeps a date range, company ids and a flag for including opening and closing terms, with DTOBase
 * change notifications on every property. Setters skip equal values and mark dates as UTC. Copia
 * writes through those setters, so the destination notifies only for properties that actually
 * change. Clona applies Copia to a new instance.
 */
using System;
using System.Linq;

namespace Domain.dto
{
    public class FiltroDoLivroDiarioIRPFDTO : DTOBase
    {
        #region Attributes

        /// <summary>
        /// Both dates start as default(DateTime) with Kind Unspecified until a setter runs.
        /// </summary>
        private System.DateTime dataInicial;
        private System.DateTime dataFinal;
        private System.Collections.Generic.List<int> _IdsEmpresas;
        private Boolean incluirTermosDeAberturaEEncerramento;

        #endregion

        #region Public Properties

        public System.DateTime DataInicial
        {
            get
            {
                return this.dataInicial;
            }
            set
            {
                // Ticks are compared before the relabel, so a value equal in ticks to the stored
                // one keeps the stored Kind. With the initial default, assigning DateTime.MinValue
                // leaves Kind Unspecified.
                if (System.DateTime.Equals(this.dataInicial, value))
                {
                    return;
                }

                this.dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataInicial");
            }
        }

        public System.DateTime DataFinal
        {
            get
            {
                return this.dataFinal;
            }
            set
            {
                if (System.DateTime.Equals(this.dataFinal, value))
                {
                    return;
                }

                this.dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataFinal");
            }
        }

        public System.Collections.Generic.List<int> IdsEmpresas
        {
            get
            {
                return this._IdsEmpresas;
            }
            set
            {
                // Reference comparison: the same list instance is a no-op, and in-place edits
                // raise nothing.
                if (this._IdsEmpresas == value)
                {
                    return;
                }

                this._IdsEmpresas = value;
                this.OnPropertyChanged("IdsEmpresas");
            }
        }

        public Boolean IncluirTermosDeAberturaEEncerramento
        {
            get
            {
                return this.incluirTermosDeAberturaEEncerramento;
            }
            set
            {
                if (this.incluirTermosDeAberturaEEncerramento == value)
                {
                    return;
                }

                this.incluirTermosDeAberturaEEncerramento = value;
                this.OnPropertyChanged("IncluirTermosDeAberturaEEncerramento");
            }
        }

        #endregion

        #region Public Static Methods

        public static void Copia(FiltroDoLivroDiarioIRPFDTO origem, FiltroDoLivroDiarioIRPFDTO destino)
        {
            destino.DataInicial = origem.DataInicial;
            destino.DataFinal = origem.DataFinal;
            // ToList always produces a new reference, so this assignment always raises IdsEmpresas
            // on destino, even when the contents match. It throws ArgumentNullException when
            // origem.IdsEmpresas is null, after both dates have been copied.
            destino.IdsEmpresas = origem.IdsEmpresas.ToList();
            destino.IncluirTermosDeAberturaEEncerramento = origem.IncluirTermosDeAberturaEEncerramento;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The new instance gets its own company list; dates and the flag are values, so nothing is
        /// shared with the source.
        /// </summary>
        public FiltroDoLivroDiarioIRPFDTO Clona()
        {
            FiltroDoLivroDiarioIRPFDTO novo = new FiltroDoLivroDiarioIRPFDTO();
            FiltroDoLivroDiarioIRPFDTO.Copia(this, novo);
            return novo;
        }

        #endregion
    }
}
