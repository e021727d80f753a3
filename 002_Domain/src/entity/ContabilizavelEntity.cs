/*
 * Abstract base holding the accounting data shared by its subclasses: the Partidas list,
 * transaction origin, company, agricultural year, reference date, history, value, document number,
 * a forecast flag and an optional counter-account id, and it requires each subclass to supply
 * OrigemDoLancamento. Every setter skips a value equal to the current one and otherwise stores it
 * and raises the inherited change notification; the Partidas list is compared by reference. Most
 * fields are protected, so a subclass writing them directly changes state without any
 * notification.
 */
namespace Domain.entity
{
    using System;
    using System.Collections.Generic;

    public abstract class ContabilizavelEntity : BasicEntity
    {
        private List<PartidaContabil> partidas;

        private OrigemDaTransacao origemDaTransacao;

        /// <summary>
        /// Protected rather than private, unlike partidas and origemDaTransacao, which only the
        /// properties below can change.
        /// </summary>
        protected int idEmpresa;

        protected int idAnoAgricola;

        protected Nullable<DateTime> dataReferencia;

        protected string historico;

        protected decimal valor;

        protected string numeroDocumento;
        
        protected bool isPrevisao;

        protected Nullable<int> idContaContabilContraPartida;

        /// <summary>
        /// Derived classes return a label here; ParametrosParaRateio, for one, returns a constant
        /// string.
        /// </summary>
        public abstract string OrigemDoLancamento { get; }

        public List<PartidaContabil> Partidas
        {
            get 
            { 
                return this.partidas; 
            }

            set
            {
                // Reference comparison: adding a PartidaContabil to the current list raises
                // nothing; only assigning another list instance notifies.
                if (ReferenceEquals(this.partidas, value))
                {
                    return;
                }

                this.partidas = value;
                this.OnPropertyChanged("Partidas");
            }
        }

        public OrigemDaTransacao OrigemDaTransacao
        {
            get 
            { 
                return this.origemDaTransacao; 
            }

            set
            {
                if (this.origemDaTransacao == value)
                {
                    return;
                }

                this.origemDaTransacao = value;
                this.OnPropertyChanged("OrigemDaTransacao");
            }
        }

        /// <summary>
        /// Virtual, as are IdAnoAgricola, Valor and NumeroDocumento, so an override may change or
        /// drop the equality check and notification.
        /// </summary>
        public virtual int IdEmpresa
        {
            get 
            { 
                return this.idEmpresa; 
            }

            set
            {
                if (this.idEmpresa == value)
                {
                    return;
                }

                this.idEmpresa = value;
                this.OnPropertyChanged("IdEmpresa");
            }
        }

        public virtual int IdAnoAgricola
        {
            get 
            { 
                return this.idAnoAgricola; 
            }

            set
            {
                if (this.idAnoAgricola == value)
                {
                    return;
                }

                this.idAnoAgricola = value;
                this.OnPropertyChanged("IdAnoAgricola");
            }
        }

        public Nullable<DateTime> DataReferencia
        {
            get 
            { 
                return this.dataReferencia; 
            }

            set
            {
                // No SpecifyKind here, so the date keeps whatever kind it arrives with; null over
                // null is skipped, while clearing a set date notifies.
                if (this.dataReferencia == value)
                {
                    return;
                }

                this.dataReferencia = value;
                this.OnPropertyChanged("DataReferencia");
            }
        }

        public string Historico
        {
            get 
            { 
                return this.historico; 
            }

            set
            {
                if (this.historico == value)
                {
                    return;
                }

                this.historico = value;
                this.OnPropertyChanged("Historico");
            }
        }

        public virtual decimal Valor
        {
            get 
            { 
                return this.valor; 
            }

            set
            {
                // Decimal equality ignores trailing zeros, so 100.0 replaced by 100.00 is no
                // change.
                if (this.valor == value)
                {
                    return;
                }

                this.valor = value;
                this.OnPropertyChanged("Valor");
            }
        }

        public virtual string NumeroDocumento
        {
            get 
            { 
                return this.numeroDocumento; 
            }

            set
            {
                if (this.numeroDocumento == value)
                {
                    return;
                }

                this.numeroDocumento = value;
                this.OnPropertyChanged("NumeroDocumento");
            }
        }

        /// <summary>
        /// Read-only alias of the inherited Id with no field or notification of its own: an entity
        /// with Id 42 reports 42.
        /// </summary>
        public int IdOrigemDoLancamento
        {
            get { return this.Id; }
        }

        public bool IsPrevisao
        {
            get 
            { 
                return this.isPrevisao; 
            }

            set
            {
                if (this.isPrevisao == value)
                {
                    return;
                }

                this.isPrevisao = value;
                this.OnPropertyChanged("IsPrevisao");
            }
        }

        public Nullable<int> IdContaContabilContraPartida
        {
            get 
            { 
                return this.idContaContabilContraPartida; 
            }

            set
            {
                // Null and 0 differ here, so going from null to 0 is stored and notifies.
                if (this.idContaContabilContraPartida == value)
                {
                    return;
                }

                this.idContaContabilContraPartida = value;
                this.OnPropertyChanged("IdContaContabilContraPartida");
            }
        }
    }
}
