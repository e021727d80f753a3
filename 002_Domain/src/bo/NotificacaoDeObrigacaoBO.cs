/*
 * Carries the data of one notice about an obligation as a flat set of properties built on
 * BusinessObjectBase. It has no derived values and no methods of its own. Every setter first
 * compares the incoming value with the stored one and returns early when they match. Only a real
 * change reaches OnPropertyChanged, always with the property's own name. The two date setters also
 * relabel their value as UTC before storing it; the integer, nullable and string properties keep
 * exactly what they are given.
 */
namespace Domain.bo
{
    using System;
    using System.CodeDom.Compiler;
    using RENRAVO.Infra.TypeExtension;

    public class NotificacaoDeObrigacaoBO : BusinessObjectBase
    {
        #region Field Definitions
        /// <summary>
        /// Both dates are held with Kind set to Utc by their setters. Before any assignment each
        /// holds DateTime.MinValue with Kind Unspecified.
        /// </summary>
        private System.DateTime _dataEnvio;
        private System.DateTime _dataVencimento;

        private Int32 _id;

        private Int32 _idObrigacao;

        private Int32 _idCliente;

        /// <summary>
        /// Null means no user id is set; the setter treats null followed by null as no change.
        /// </summary>
        private int? _idUsuario;

        private int _numeroDoAviso;

        private string _nomeDaObrigacao;

        private string _nomeDoCliente;

        private string _nomeDoUsuario;

        private string _destinatarios;

        private string _observacao;
        #endregion

        #region Data Definitions
        public Int32 Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                {
                    return;
                }

                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public System.DateTime DataEnvio
        {
            get { return _dataEnvio; }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind. A value with the same
                // clock time as the stored one is dropped even when its Kind differs, and no event
                // fires.
                if (System.DateTime.Equals(_dataEnvio, value))
                {
                    return;
                }

                // SpecifyKind relabels without converting: a Local 10:00 is stored as 10:00 UTC,
                // with no shift of hours.
                _dataEnvio = System.DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataEnvio");
            }
        }

        public System.DateTime DataVencimento
        {
            get { return _dataVencimento; }
            set
            {
                if (System.DateTime.Equals(_dataVencimento, value))
                {
                    return;
                }

                // Same rule as DataEnvio: the ticks pass through unchanged and only the Kind
                // becomes Utc.
                _dataVencimento = System.DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataVencimento");
            }
        }

        public Int32 IdObrigacao
        {
            get { return _idObrigacao; }
            set
            {
                if (_idObrigacao == value)
                {
                    return;
                }

                _idObrigacao = value;
                OnPropertyChanged("IdObrigacao");
            }
        }

        public Int32 IdCliente
        {
            get { return _idCliente; }
            set
            {
                if (_idCliente == value)
                {
                    return;
                }

                _idCliente = value;
                OnPropertyChanged("IdCliente");
            }
        }

        public int? IdUsuario
        {
            get { return _idUsuario; }
            set
            {
                // With nullable arguments this resolves to object.Equals on boxed values. Two
                // nulls match, a null and a number never match, and two numbers compare by value.
                if (int.Equals(_idUsuario, value))
                {
                    return;
                }

                _idUsuario = value;
                OnPropertyChanged("IdUsuario");
            }
        }

        public int NumeroDoAviso
        {
            get { return _numeroDoAviso; }
            set
            {
                if (_numeroDoAviso == value)
                {
                    return;
                }

                _numeroDoAviso = value;
                OnPropertyChanged("NumeroDoAviso");
            }
        }

        public string NomeDaObrigacao
        {
            get { return _nomeDaObrigacao; }
            set
            {
                // Ordinal comparison is case sensitive, so "abc" replaced by "ABC" counts as a
                // change. Null and an empty string also count as different.
                if (string.Equals(_nomeDaObrigacao, value, StringComparison.Ordinal))
                {
                    return;
                }

                _nomeDaObrigacao = value;
                OnPropertyChanged("NomeDaObrigacao");
            }
        }

        public string NomeDoCliente
        {
            get { return _nomeDoCliente; }
            set
            {
                if (string.Equals(_nomeDoCliente, value, StringComparison.Ordinal))
                {
                    return;
                }

                _nomeDoCliente = value;
                OnPropertyChanged("NomeDoCliente");
            }
        }

        public string NomeDoUsuario
        {
            get { return _nomeDoUsuario; }
            set
            {
                if (string.Equals(_nomeDoUsuario, value, StringComparison.Ordinal))
                {
                    return;
                }

                _nomeDoUsuario = value;
                OnPropertyChanged("NomeDoUsuario");
            }
        }

        public string Destinatarios
        {
            get { return _destinatarios; }
            set
            {
                // Destinatarios is kept as one string; the setter does no splitting or trimming,
                // so any difference in separators or spacing raises a change.
                if (string.Equals(_destinatarios, value, StringComparison.Ordinal))
                {
                    return;
                }

                _destinatarios = value;
                OnPropertyChanged("Destinatarios");
            }
        }

        public string Observacao
        {
            get { return _observacao; }
            set
            {
                if (string.Equals(_observacao, value, StringComparison.Ordinal))
                {
                    return;
                }

                _observacao = value;
                OnPropertyChanged("Observacao");
            }
        }
        #endregion
    }
}
