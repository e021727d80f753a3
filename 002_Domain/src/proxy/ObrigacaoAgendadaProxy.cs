/*
 * Holds one record for display as change-notifying properties, plus two values computed on every
 * read. One is a formatted text produced from CnpjCpfDoCliente, and the other is a day count
 * derived from DataAgendada. Setters skip unchanged values, store the new one and raise
 * PropertyChanged. The setters of those two source properties first raise the notification of the
 * value computed from them. DataAgendada is relabeled as Utc when stored.
 */
namespace Domain.proxy
{
    using Domain.service;
    using System.ComponentModel;

    public class ObrigacaoAgendadaProxy : INotifyPropertyChanged
    {
        #region Private fields

        private System.DateTime dataAgendada;
        private int id;
        private string nome;
        private string situacao;
        private string numeroDocumento;
        private System.Nullable<System.DateTime> dataDaUltimaAtualizacao;
        private string tipoDeObrigacao;
        private string nomeDoCliente;
        private string cnpjCpfDoCliente;
        private string nomeDoUsuario;

        #endregion

        #region Public properties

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

        public System.DateTime DataAgendada
        {
            get
            {
                return this.dataAgendada;
            }
            set
            {
                if (System.DateTime.Equals(this.dataAgendada, value))
                {
                    return;
                }
                // The value is stored with Kind Utc and no conversion. Because DateTime.Equals
                // ignores Kind, reassigning the same ticks with another Kind was already skipped
                // above.
                this.dataAgendada = System.DateTime.SpecifyKind(value, System.DateTimeKind.Utc);
                // This is raised before DataAgendada's own notification so that bound views
                // refresh the day count, which has no setter of its own.
                this.OnPropertyChanged("DiasFaltantes");
                this.OnPropertyChanged("DataAgendada");
            }
        }

        public string Nome
        {
            get
            {
                return this.nome;
            }
            set
            {
                if (string.Equals(this.nome, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.nome = value;
                this.OnPropertyChanged("Nome");
            }
        }

        public string Situacao
        {
            get
            {
                return this.situacao;
            }
            set
            {
                if (string.Equals(this.situacao, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.situacao = value;
                this.OnPropertyChanged("Situacao");
            }
        }

        public string NumeroDocumento
        {
            get
            {
                return this.numeroDocumento;
            }
            set
            {
                if (string.Equals(this.numeroDocumento, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.numeroDocumento = value;
                this.OnPropertyChanged("NumeroDocumento");
            }
        }

        public System.Nullable<System.DateTime> DataDaUltimaAtualizacao
        {
            get
            {
                return this.dataDaUltimaAtualizacao;
            }
            set
            {
                if (System.Nullable.Equals<System.DateTime>(this.dataDaUltimaAtualizacao, value))
                {
                    return;
                }
                // The value is stored with whatever Kind the caller supplies, without the Utc
                // relabeling that DataAgendada applies.
                this.dataDaUltimaAtualizacao = value;
                this.OnPropertyChanged("DataDaUltimaAtualizacao");
            }
        }

        public string TipoDeObrigacao
        {
            get
            {
                return this.tipoDeObrigacao;
            }
            set
            {
                if (string.Equals(this.tipoDeObrigacao, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.tipoDeObrigacao = value;
                this.OnPropertyChanged("TipoDeObrigacao");
            }
        }

        public string NomeDoCliente
        {
            get
            {
                return this.nomeDoCliente;
            }
            set
            {
                if (string.Equals(this.nomeDoCliente, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.nomeDoCliente = value;
                this.OnPropertyChanged("NomeDoCliente");
            }
        }

        public string CnpjCpfDoCliente
        {
            get
            {
                return this.cnpjCpfDoCliente;
            }
            set
            {
                if (string.Equals(this.cnpjCpfDoCliente, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.cnpjCpfDoCliente = value;
                // CnpjCpfFormatado has no backing field, so this notification is the only signal
                // that its text may have changed.
                this.OnPropertyChanged("CnpjCpfFormatado");
                this.OnPropertyChanged("CnpjCpfDoCliente");
            }
        }

        public string CnpjCpfFormatado 
        { 
            get
            {
                // A new FormatadorDeCnpjCpf is built on every read and nothing is cached, so the
                // text always follows the current CnpjCpfDoCliente. What comes back for null or
                // malformed input depends entirely on Formata.
                return new FormatadorDeCnpjCpf().Formata(this.CnpjCpfDoCliente);
            }
        }

        public string NomeDoUsuario
        {
            get
            {
                return this.nomeDoUsuario;
            }
            set
            {
                if (string.Equals(this.nomeDoUsuario, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this.nomeDoUsuario = value;
                this.OnPropertyChanged("NomeDoUsuario");
            }
        }

        public int DiasFaltantes 
        { 
            get
            {
                // Subtraction uses raw ticks whatever the Kind, so the Utc-labeled DataAgendada is
                // compared directly with local midnight from DateTime.Today. Days truncates toward
                // zero: 3 days 18 hours ahead gives 3, and 10:00 yesterday, 14 hours back, gives 0
                // rather than -1. The count changes as the date advances, but no notification is
                // raised for that.
                return ((System.TimeSpan)this.DataAgendada.Subtract(System.DateTime.Today)).Days;
            }
        }

        #endregion

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The method is public and virtual, so subclasses can override it and any caller can raise
        /// a notification for any name, including the computed DiasFaltantes and CnpjCpfFormatado.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
	        // The delegate is copied to a local so that a concurrent unsubscribe cannot turn it
	        // into null between the check and the call.
	        PropertyChangedEventHandler handler = PropertyChanged;
	        if (handler != null)
	            handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
