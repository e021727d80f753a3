/*
 * Keeps one record's identifiers, date, amounts and descriptive texts as properties that announce
 * their changes to bound views. Each setter compares the incoming value with the stored one and
 * returns at once when they are equal. Otherwise it stores the value and raises PropertyChanged
 * through OnPropertyChanged. DescricaoDaOrigem has no storage of its own and is rebuilt from
 * Origem and IdOrigem on every read. For that reason the setters of those two properties also
 * raise a notification for it, before their own. No value is validated or cross-checked; numbers
 * and texts are kept exactly as assigned.
 */
namespace Domain.proxy
{
    using System.ComponentModel;

    public class AplicacaoDeInsumoProxy : INotifyPropertyChanged
    {
        #region Private fields

        /// <summary>
        /// The setters below are the only code in this class that writes these backing fields, so
        /// every write that actually changes a value also raises its notification.
        /// </summary>
        private string origem;
        /// <summary>
        /// A null here means there is no source id, and DescricaoDaOrigem then returns an empty
        /// string.
        /// </summary>
        private System.Nullable<int> idOrigem;
        private int idLavoura;
        private int idItemDeEstoque;
        private System.DateTime data;
        private decimal areaDeAplicacao;
        private decimal dose;
        private decimal quantidade;
        private decimal valor;
        private string nomeDaCultura;
        private string nomeDaVariedade;
        private string nomeDaFazenda;
        private string codigoDoTalhao;
        private string nomeDoTalhao;
        private decimal areaDaLavoura;
        private string situacaoDaLavoura;
        private decimal preco;
        private decimal custoUnitario;

        #endregion

        #region Public properties

        public string Origem
        {
            get
            {
                return this.origem;
            }
            set
            {
                // The comparison is ordinal: two nulls count as equal and raise nothing, while
                // "ab" and "AB" count as different and raise both notifications.
                if (string.Equals(this.origem, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                // The field is assigned before any notification is raised, so a handler that reads
                // DescricaoDaOrigem in response already sees the new Origem.
                this.origem = value;
                // DescricaoDaOrigem has no setter, so this extra notification is the only way
                // bound views learn that its computed text may have changed.
                this.OnPropertyChanged("DescricaoDaOrigem");
                this.OnPropertyChanged("Origem");
            }
        }

        public System.Nullable<int> IdOrigem
        {
            get
            {
                return this.idOrigem;
            }
            set
            {
                // Nullable.Equals treats null and null as equal but null and 0 as different, so
                // going from no id to id 0 does raise both notifications.
                if (System.Nullable.Equals<int>(this.idOrigem, value))
                {
                    return;
                }
                this.idOrigem = value;
                this.OnPropertyChanged("DescricaoDaOrigem");
                this.OnPropertyChanged("IdOrigem");
            }
        }

        public int IdLavoura
        {
            get
            {
                return this.idLavoura;
            }
            set
            {
                if (this.idLavoura == value)
                {
                    return;
                }
                this.idLavoura = value;
                this.OnPropertyChanged("IdLavoura");
            }
        }

        public int IdItemDeEstoque
        {
            get
            {
                return this.idItemDeEstoque;
            }
            set
            {
                if (this.idItemDeEstoque == value)
                {
                    return;
                }
                this.idItemDeEstoque = value;
                this.OnPropertyChanged("IdItemDeEstoque");
            }
        }

        public System.DateTime Data
        {
            get
            {
                return this.data;
            }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so assigning the same
                // instant with another Kind is skipped. The value is stored as given, with no Kind
                // change.
                if (System.DateTime.Equals(this.data, value))
                {
                    return;
                }
                this.data = value;
                this.OnPropertyChanged("Data");
            }
        }

        public decimal AreaDeAplicacao
        {
            get
            {
                return this.areaDeAplicacao;
            }
            set
            {
                // decimal.Equals compares numeric value, not scale. With 1.0 stored, assigning
                // 1.00 counts as no change, so the stored scale stays 1.0 and no event fires.
                if (decimal.Equals(this.areaDeAplicacao, value))
                {
                    return;
                }
                this.areaDeAplicacao = value;
                this.OnPropertyChanged("AreaDeAplicacao");
            }
        }

        public decimal Dose
        {
            get
            {
                return this.dose;
            }
            set
            {
                if (decimal.Equals(this.dose, value))
                {
                    return;
                }
                this.dose = value;
                this.OnPropertyChanged("Dose");
            }
        }

        public decimal Quantidade
        {
            get
            {
                return this.quantidade;
            }
            set
            {
                if (decimal.Equals(this.quantidade, value))
                {
                    return;
                }
                this.quantidade = value;
                this.OnPropertyChanged("Quantidade");
            }
        }

        public decimal Valor
        {
            get
            {
                return this.valor;
            }
            set
            {
                if (decimal.Equals(this.valor, value))
                {
                    return;
                }
                this.valor = value;
                this.OnPropertyChanged("Valor");
            }
        }

        public string NomeDaCultura
        {
            get
            {
                return this.nomeDaCultura;
            }
            set
            {
                if (string.Equals(this.nomeDaCultura, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.nomeDaCultura = value;
                this.OnPropertyChanged("NomeDaCultura");
            }
        }

        public string NomeDaVariedade
        {
            get
            {
                return this.nomeDaVariedade;
            }
            set
            {
                if (string.Equals(this.nomeDaVariedade, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.nomeDaVariedade = value;
                this.OnPropertyChanged("NomeDaVariedade");
            }
        }

        public string NomeDaFazenda
        {
            get
            {
                return this.nomeDaFazenda;
            }
            set
            {
                if (string.Equals(this.nomeDaFazenda, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.nomeDaFazenda = value;
                this.OnPropertyChanged("NomeDaFazenda");
            }
        }

        public string CodigoDoTalhao
        {
            get
            {
                return this.codigoDoTalhao;
            }
            set
            {
                if (string.Equals(this.codigoDoTalhao, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.codigoDoTalhao = value;
                this.OnPropertyChanged("CodigoDoTalhao");
            }
        }

        public string NomeDoTalhao
        {
            get
            {
                return this.nomeDoTalhao;
            }
            set
            {
                if (string.Equals(this.nomeDoTalhao, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.nomeDoTalhao = value;
                this.OnPropertyChanged("NomeDoTalhao");
            }
        }

        public decimal AreaDaLavoura
        {
            get
            {
                return this.areaDaLavoura;
            }
            set
            {
                if (decimal.Equals(this.areaDaLavoura, value))
                {
                    return;
                }
                this.areaDaLavoura = value;
                this.OnPropertyChanged("AreaDaLavoura");
            }
        }

        public string SituacaoDaLavoura
        {
            get
            {
                return this.situacaoDaLavoura;
            }
            set
            {
                if (string.Equals(this.situacaoDaLavoura, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.situacaoDaLavoura = value;
                this.OnPropertyChanged("SituacaoDaLavoura");
            }
        }

        public decimal Preco
        {
            get
            {
                return this.preco;
            }
            set
            {
                if (decimal.Equals(this.preco, value))
                {
                    return;
                }
                this.preco = value;
                this.OnPropertyChanged("Preco");
            }
        }

        public decimal CustoUnitario
        {
            get
            {
                return this.custoUnitario;
            }
            set
            {
                if (decimal.Equals(this.custoUnitario, value))
                {
                    return;
                }
                this.custoUnitario = value;
                this.OnPropertyChanged("CustoUnitario");
            }
        }

        /// <summary>
        /// This value is computed on every read from the two source properties. Its freshness in
        /// bound views depends on the extra notifications raised by their setters.
        /// </summary>
        public string DescricaoDaOrigem 
        {
            get
            {
                // Both parts are required: if Origem is null or IdOrigem has no value, the result
                // is the empty string rather than a partial text.
                if (this.Origem == null || this.IdOrigem.HasValue == false)
                {
                    return string.Empty;
                }
                // The result is Origem, a space, then the id grouped in thousands with no
                // decimals, using the current culture. For example, "X" with 1234567 gives "X
                // 1,234,567" under a culture with comma grouping, and -1234 gives "-1,234".
                return string.Format("{0} {1}", this.Origem, this.IdOrigem.Value.ToString("#,##0"));
            }
        }

        #endregion

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The method is public and virtual, so subclasses can override it and any caller can raise
        /// a notification for any name. Handlers run synchronously, before the setter that
        /// triggered them returns.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
	        // Copying the delegate to a local first means that a handler removed on another thread
	        // between the null check and the call cannot leave a null to invoke.
	        PropertyChangedEventHandler handler = PropertyChanged;
	        if (handler != null)
	            handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
