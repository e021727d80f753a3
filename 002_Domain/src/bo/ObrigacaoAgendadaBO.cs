/*
 * Represents one scheduled obligation for a client and keeps its derived values in step with the
 * stored fields they come from: a composite key, the days remaining and an initial date. Setters
 * skip unchanged values. When a source field changes, they raise OnPropertyChanged for every
 * derived property that reads it before raising their own name. MontaChave builds the key from the
 * obligation id, the client id and the year and month of DataAgendada, and Chave calls it on every
 * read. Copy pushes every stored field of one object into another through the setters, and Clone
 * uses it to fill a fresh instance.
 */
namespace Domain.bo
{
    using System;
    using System.CodeDom.Compiler;
    using RENRAVO.Infra.TypeExtension;

    public class ObrigacaoAgendadaBO : BusinessObjectBase
    {
        #region Field Definitions
        private Int32 _id;
        private System.DateTime _dataAgendada;

        /// <summary>
        /// Stored by reference: the setter and Copy both pass the same array on without copying its
        /// bytes.
        /// </summary>
        private byte[] _timeStamp;

        private Int32 _idCliente;

        private int? _idObrigacao;

        private int? _idUsuario;

        private string _nome;

        private string _situacao;

        private string _numeroDocumento;

        private System.DateTime? _dataDaUltimaAtualizacao;

        private string _observacao;

        private string _tipoDeObrigacao;

        private string _nomeDoCliente;

        private string _cnpjCpfDoCliente;

        private string _nomeDoUsuario;

        private bool _documentoObrigatorio;

        private int? _diaInicialDaObrigacao;

        private int? _mesInicialDaObrigacao;

        private int? _anoInicialDaObrigacao;

        private bool _isChecked;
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

        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            // Unlike the other setters there is no equality check, so assigning even the same
            // array raises the TimeStamp notification each time.
            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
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
                // Chave reads IdCliente, so listeners are told the key changed as well.
                OnPropertyChanged("Chave");
                OnPropertyChanged("IdCliente");
            }
        }

        public int? IdObrigacao
        {
            get { return _idObrigacao; }
            set
            {
                // Boxed comparison: clearing an id that is already null raises nothing.
                if (int.Equals(_idObrigacao, value))
                {
                    return;
                }

                _idObrigacao = value;
                // IdObrigacao supplies the first six characters of Chave, hence the extra
                // notification.
                OnPropertyChanged("Chave");
                OnPropertyChanged("IdObrigacao");
            }
        }

        public int? IdUsuario
        {
            get { return _idUsuario; }
            set
            {
                if (int.Equals(_idUsuario, value))
                {
                    return;
                }

                _idUsuario = value;
                OnPropertyChanged("IdUsuario");
            }
        }

        public System.DateTime DataAgendada
        {
            get { return _dataAgendada; }
            set
            {
                // Only ticks are compared. A value that differs just in Kind is skipped, and the
                // stored value keeps Kind Utc.
                if (System.DateTime.Equals(_dataAgendada, value))
                {
                    return;
                }

                // The value is relabelled Utc, not converted. DataInicialObrigacao falls back to
                // this date, DiasFaltantes subtracts from it and Chave takes its year and month,
                // so all three are notified before DataAgendada itself.
                _dataAgendada = System.DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataInicialObrigacao");
                OnPropertyChanged("DiasFaltantes");
                OnPropertyChanged("Chave");
                OnPropertyChanged("DataAgendada");
            }
        }

        public string Nome
        {
            get { return _nome; }
            set
            {
                if (string.Equals(_nome, value, StringComparison.Ordinal))
                {
                    return;
                }

                _nome = value;
                OnPropertyChanged("Nome");
            }
        }

        public string Situacao
        {
            get { return _situacao; }
            set
            {
                if (string.Equals(_situacao, value, StringComparison.Ordinal))
                {
                    return;
                }

                _situacao = value;
                OnPropertyChanged("Situacao");
            }
        }

        public string NumeroDocumento
        {
            get { return _numeroDocumento; }
            set
            {
                if (string.Equals(_numeroDocumento, value, StringComparison.Ordinal))
                {
                    return;
                }

                _numeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        public System.DateTime? DataDaUltimaAtualizacao
        {
            get { return _dataDaUltimaAtualizacao; }
            set
            {
                // Boxed comparison: null equals null. Unlike DataAgendada, this value is stored
                // with whatever Kind it carries.
                if (System.DateTime.Equals(_dataDaUltimaAtualizacao, value))
                {
                    return;
                }

                _dataDaUltimaAtualizacao = value;
                OnPropertyChanged("DataDaUltimaAtualizacao");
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

        public string TipoDeObrigacao
        {
            get { return _tipoDeObrigacao; }
            set
            {
                if (string.Equals(_tipoDeObrigacao, value, StringComparison.Ordinal))
                {
                    return;
                }

                _tipoDeObrigacao = value;
                OnPropertyChanged("TipoDeObrigacao");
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

        public string CnpjCpfDoCliente
        {
            get { return _cnpjCpfDoCliente; }
            set
            {
                if (string.Equals(_cnpjCpfDoCliente, value, StringComparison.Ordinal))
                {
                    return;
                }

                _cnpjCpfDoCliente = value;
                OnPropertyChanged("CnpjCpfDoCliente");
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

        public bool DocumentoObrigatorio
        {
            get { return _documentoObrigatorio; }
            set
            {
                if (_documentoObrigatorio == value)
                {
                    return;
                }

                _documentoObrigatorio = value;
                OnPropertyChanged("DocumentoObrigatorio");
            }
        }

        /// <summary>
        /// Computed on each read. If any of day, month or year is null it returns DataAgendada.
        /// Only when all three are set does it call MyDate.GetNewDate, passing day, month and year
        /// in that order.
        /// </summary>
        public System.DateTime DataInicialObrigacao
        {
            get { return DiaInicialDaObrigacao == null || MesInicialDaObrigacao == null || AnoInicialDaObrigacao == null ? DataAgendada : MyDate.GetNewDate((int)DiaInicialDaObrigacao, (int)MesInicialDaObrigacao, (int)AnoInicialDaObrigacao); }
        }

        public int? DiaInicialDaObrigacao
        {
            get { return _diaInicialDaObrigacao; }
            set
            {
                if (int.Equals(_diaInicialDaObrigacao, value))
                {
                    return;
                }

                _diaInicialDaObrigacao = value;
                // Each of the three parts notifies DataInicialObrigacao, because filling or
                // clearing any one of them can switch it between the fallback and the built date.
                OnPropertyChanged("DataInicialObrigacao");
                OnPropertyChanged("DiaInicialDaObrigacao");
            }
        }

        public int? MesInicialDaObrigacao
        {
            get { return _mesInicialDaObrigacao; }
            set
            {
                if (int.Equals(_mesInicialDaObrigacao, value))
                {
                    return;
                }

                _mesInicialDaObrigacao = value;
                OnPropertyChanged("DataInicialObrigacao");
                OnPropertyChanged("MesInicialDaObrigacao");
            }
        }

        public int? AnoInicialDaObrigacao
        {
            get { return _anoInicialDaObrigacao; }
            set
            {
                if (int.Equals(_anoInicialDaObrigacao, value))
                {
                    return;
                }

                _anoInicialDaObrigacao = value;
                OnPropertyChanged("DataInicialObrigacao");
                OnPropertyChanged("AnoInicialDaObrigacao");
            }
        }

        /// <summary>
        /// Whole days from today's midnight to DataAgendada. TimeSpan.Days truncates toward zero: a
        /// date 2 days and 12 hours ahead gives 2, and a date 18 hours before today's midnight
        /// gives 0, not -1. DateTime.Today is local while DataAgendada is labelled Utc, and
        /// Subtract ignores Kind. A notification comes only from the DataAgendada setter, never as
        /// the days pass.
        /// </summary>
        public int DiasFaltantes
        {
            get
            {
                return this.DataAgendada.Subtract(DateTime.Today).Days;
            }
        }

        /// <summary>
        /// Recomputed on every read from IdObrigacao, IdCliente and DataAgendada. The day of the
        /// month is not part of it, so two dates in the same month give the same key.
        /// </summary>
        public string Chave
        {
            get
            {
                return this.MontaChave(this.IdObrigacao, this.IdCliente, this.DataAgendada);
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                {
                    return;
                }

                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        #endregion

        public string MontaChave(int? idObrigacao, int idCliente, DateTime dataAgendada)
        {
            // A null obligation id becomes six zeros, the same text as id 0. ToString("000000")
            // pads but never truncates, so an id of 1234567 yields seven digits and a longer key.
            var id = idObrigacao == null ? "000000" : ((int)idObrigacao).ToString("000000");
            var resIdCliente = idCliente.ToString("000000");
            var resAno = dataAgendada.Year.ToString("0000");
            var resMes = dataAgendada.Month.ToString("00");
            // Example: obligation 42, client 7 and month 3 give 000042 + 000007 + the four-digit
            // year + 03. The result is eighteen characters when every part fits its width.
            var chave = id + resIdCliente + resAno + resMes;
            return chave;
        }

        /// <summary>
        /// Works only on its two arguments and never reads this. Each assignment goes through a
        /// setter, so the destination raises notifications for the values that differ, and
        /// DataAgendada is relabelled Utc again. Derived properties follow from the copied fields.
        /// TimeStamp is shared, not duplicated.
        /// </summary>
        public void Copy(ObrigacaoAgendadaBO origem, ObrigacaoAgendadaBO destino)
        {
            destino.CnpjCpfDoCliente = origem.CnpjCpfDoCliente;
            destino.DataAgendada = origem.DataAgendada;
            destino.DataDaUltimaAtualizacao = origem.DataDaUltimaAtualizacao;
            destino.DiaInicialDaObrigacao = origem.DiaInicialDaObrigacao;
            destino.MesInicialDaObrigacao = origem.MesInicialDaObrigacao;
            destino.AnoInicialDaObrigacao = origem.AnoInicialDaObrigacao;
            destino.DocumentoObrigatorio = origem.DocumentoObrigatorio;
            destino.Id = origem.Id;
            destino.IdCliente = origem.IdCliente;
            destino.IdObrigacao = origem.IdObrigacao;
            destino.IdUsuario = origem.IdUsuario;
            destino.IsChecked = origem.IsChecked;
            destino.Nome = origem.Nome;
            destino.NomeDoCliente = origem.NomeDoCliente;
            destino.NomeDoUsuario = origem.NomeDoUsuario;
            destino.NumeroDocumento = origem.NumeroDocumento;
            destino.Observacao = origem.Observacao;
            destino.Situacao = origem.Situacao;
            destino.TimeStamp = origem.TimeStamp;
            destino.TipoDeObrigacao = origem.TipoDeObrigacao;
        }

        public ObrigacaoAgendadaBO Clone()
        {
            var obj = new ObrigacaoAgendadaBO();
            // The new instance starts from defaults. Every field whose source value differs from
            // its default raises a notification on the copy, and TimeStamp always does.
            this.Copy(this, obj);
            return obj;
        }
    }
}
