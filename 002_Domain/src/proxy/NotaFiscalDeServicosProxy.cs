/*
 * Holds one record as change-notifying properties that also form a data contract, so the same
 * object can be bound to a view and serialized. Only the properties marked DataMember are written,
 * each under a one-letter name; the private fields behind them are not. Every setter skips a value
 * equal to the stored one, otherwise stores it and raises PropertyChanged. The three date
 * properties relabel incoming values as Utc when they store them.
 */
namespace Domain.proxy
{
    using System.Runtime.Serialization;
    using System.ComponentModel;

    /// <summary>
    /// The contract name and the empty namespace appear in serialized output, and a reader must
    /// match them. Changing either one stops data written under the old values from being read.
    /// </summary>
    [DataContract(Name = "DC046", Namespace = "")]
    public class NotaFiscalDeServicosProxy : INotifyPropertyChanged
    {
        #region Private fields

        private System.DateTime dataDeEmissao;
        private System.Nullable<System.DateTime> dataDoCancelamento;
        private System.Nullable<System.DateTime> dataDeReferencia;
        private int id;
        private int idEmpresa;
        private int numeroDaNota;
        private string captionDoCliente;
        private decimal valorTotalBruto;
        private decimal valorTotalLiquido;
        private System.Nullable<int> idFatura;
        private System.Nullable<int> numeroDoRPS;
        private int numeroDoLoteDeRPS;
        private string codigoDeVerificacao;
        private string formaDeCobranca;
        private int situacaoDoLoteDeRPS;

        #endregion

        #region Public properties

        /// <summary>
        /// This member is written under "A" rather than "Id", so renaming the property leaves the
        /// format intact while changing Name does not. With no Order set, members are written in
        /// alphabetical order of these names, A through O.
        /// </summary>
        [DataMember(Name="A")]
        public int Id 
        {
            get
            {
                return this.id;
            }
            set
            {
                if (this.id == value)
                {
                    return;
                }
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        [DataMember(Name="B")]
        public int IdEmpresa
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

        [DataMember(Name="C")]
        public System.DateTime DataDeEmissao
        {
            get
            {
                return this.dataDeEmissao;
            }
            set
            {
                // Equality ignores Kind, so a value with the same ticks as the stored one returns
                // here. It is never restamped, and the stored Kind stays whatever it already was.
                if (System.DateTime.Equals(this.dataDeEmissao, value))
                {
                    return;
                }
                // SpecifyKind changes only the Kind, not the clock value: 14:30 Local is stored as
                // 14:30 Utc, with no time-zone conversion. Data-contract serializers set
                // DataMember properties through their setters, so deserialized dates pass through
                // this line too.
                this.dataDeEmissao = System.DateTime.SpecifyKind(value, System.DateTimeKind.Utc);
                this.OnPropertyChanged("DataDeEmissao");
            }
        }

        [DataMember(Name="D")]
        public System.Nullable<System.DateTime> DataDeReferencia 
        {
            get
            {
                return this.dataDeReferencia;
            }
            set
            {
                if (System.Nullable.Equals<System.DateTime>(this.dataDeReferencia, value))
                {
                    return;
                }
                // A null clears the field. A date is stored relabeled as Utc without conversion,
                // exactly as in DataDeEmissao.
                this.dataDeReferencia = value.HasValue ? new System.Nullable<System.DateTime>(System.DateTime.SpecifyKind(value.Value, System.DateTimeKind.Utc)) : default(System.Nullable<System.DateTime>);
                this.OnPropertyChanged("DataDeReferencia");
            }
        }

        [DataMember(Name="E")]
        public int NumeroDaNota
        {
            get
            {
                return this.numeroDaNota;
            }
            set
            {
                if (this.numeroDaNota == value)
                {
                    return;
                }
                this.numeroDaNota = value;
                this.OnPropertyChanged("NumeroDaNota");
            }
        }

        [DataMember(Name="F")]
        public string CaptionDoCliente
        {
            get
            {
                return this.captionDoCliente;
            }
            set
            {
                if (string.Equals(this.captionDoCliente, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.captionDoCliente = value;
                this.OnPropertyChanged("CaptionDoCliente");
            }
        }

        [DataMember(Name="G")]
        public decimal ValorTotalBruto 
        {
            get
            {
                return this.valorTotalBruto;
            }
            set
            {
                if (decimal.Equals(this.valorTotalBruto, value))
                {
                    return;
                }
                this.valorTotalBruto = value;
                this.OnPropertyChanged("ValorTotalBruto");
            }
        }

        [DataMember(Name="H")]
        public decimal ValorTotalLiquido
        {
            get
            {
                return this.valorTotalLiquido;
            }
            set
            {
                if (decimal.Equals(this.valorTotalLiquido, value))
                {
                    return;
                }
                this.valorTotalLiquido = value;
                this.OnPropertyChanged("ValorTotalLiquido");
            }
        }

        /// <summary>
        /// With EmitDefaultValue=false, this member is left out of the output while it is null.
        /// When reading, an absent member is simply not set, so the property stays null.
        /// </summary>
        [DataMember(Name="I", EmitDefaultValue=false)]
        public System.Nullable<int> IdFatura
        {
            get
            {
                return this.idFatura;
            }
            set
            {
                if (System.Nullable.Equals<int>(this.idFatura, value))
                {
                    return;
                }
                this.idFatura = value;
                this.OnPropertyChanged("IdFatura");
            }
        }

        /// <summary>
        /// Unlike IdFatura, this member keeps the default EmitDefaultValue, so a null here is still
        /// written as an explicit null entry.
        /// </summary>
        [DataMember(Name="J")]
        public System.Nullable<int> NumeroDoRPS
        {
            get
            {
                return this.numeroDoRPS;
            }
            set
            {
                if (System.Nullable.Equals<int>(this.numeroDoRPS, value))
                {
                    return;
                }
                this.numeroDoRPS = value;
                this.OnPropertyChanged("NumeroDoRPS");
            }
        }

        [DataMember(Name="K")]
        public int NumeroDoLoteDeRPS 
        {
            get
            {
                return this.numeroDoLoteDeRPS;
            }
            set
            {
                if (this.numeroDoLoteDeRPS == value)
                {
                    return;
                }
                this.numeroDoLoteDeRPS = value;
                this.OnPropertyChanged("NumeroDoLoteDeRPS");
            }
        }

        /// <summary>
        /// For a string, EmitDefaultValue=false leaves out only null; any non-null text, however
        /// short, is still written.
        /// </summary>
        [DataMember(Name="L", EmitDefaultValue=false)]
        public string CodigoDeVerificacao
        {
            get
            {
                return this.codigoDeVerificacao;
            }
            set
            {
                if (string.Equals(this.codigoDeVerificacao, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.codigoDeVerificacao = value;
                this.OnPropertyChanged("CodigoDeVerificacao");
            }
        }

        [DataMember(Name="M", EmitDefaultValue=false)]
        public string FormaDeCobranca
        { 
            get
            {
                return this.formaDeCobranca;
            }
            set
            {
                if (string.Equals(this.formaDeCobranca, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.formaDeCobranca = value;
                this.OnPropertyChanged("FormaDeCobranca");
            }
        }

        [DataMember(Name="N", EmitDefaultValue=false)]
        public System.Nullable<System.DateTime> DataDoCancelamento
        {
            get
            {
                return this.dataDoCancelamento;
            }
            set
            {
                if (System.Nullable.Equals<System.DateTime>(this.dataDoCancelamento, value))
                {
                    return;
                }
                // Going from a date to null, or between dates with different ticks, raises the
                // notification. A date whose ticks equal the stored one is skipped, whatever its
                // Kind.
                this.dataDoCancelamento = value.HasValue ? new System.Nullable<System.DateTime>(System.DateTime.SpecifyKind(value.Value, System.DateTimeKind.Utc)) : default(System.Nullable<System.DateTime>);
                this.OnPropertyChanged("DataDoCancelamento");
            }
        }

        [DataMember(Name="O")]
        public int SituacaoDoLoteDeRPS
        {
            get
            {
                return this.situacaoDoLoteDeRPS;
            }
            set
            {
                if (this.situacaoDoLoteDeRPS == value)
                {
                    return;
                }
                this.situacaoDoLoteDeRPS = value;
                this.OnPropertyChanged("SituacaoDoLoteDeRPS");
            }
        }

        #endregion

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The method is public and virtual, so subclasses can override it and any caller may raise
        /// a notification for any property name. Handlers run synchronously on the caller's thread.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
	        // Taking a local copy of the delegate stops a concurrent unsubscribe from making the
	        // checked delegate null before it is invoked.
	        PropertyChangedEventHandler handler = PropertyChanged;
	        if (handler != null)
	            handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
