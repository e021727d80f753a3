/*
 * Holds one scheduled obligation for a client as an entity mapped by LINQ to SQL to the
 * ObrigacaoAgendada table, extending BasicEntity. Properties marked with Column are persisted,
 * while the display fields (type, client name, client CNPJ/CPF, user name and so on) and IsChecked
 * live only in memory. Each setter returns early when the value is unchanged; otherwise it stores
 * the value and calls OnPropertyChanged with its own name, plus the names of any computed
 * properties that depend on it. Chave and DiasFaltantes are derived from the stored fields. Clone
 * builds a new instance and fills it through Copy.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ObrigacaoAgendada")]
    public class ObrigacaoAgendada : BasicEntity
    {
        private DateTime dataAgendada;

        private int id;

        private byte[] timeStamp;

        private int idCliente;

        private int? idObrigacao;

        private int? idUsuario;

        private string nome;

        private string situacao;

        private string numeroDocumento;

        private DateTime? dataDaUltimaAtualizacao;

        private string observacao;

        private string tipoDeObrigacao;

        private string nomeDoCliente;

        private string cnpjCpfDoCliente;

        private string nomeDoUsuario;

        private bool documentoObrigatorio;

        private DateTime dataInicialObrigacao;

        /// <summary>
        /// The database generates the key, so a new instance keeps its default until the row is
        /// inserted and the value is read back.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return id;
            }

            set
            {
                if (id == value)
                {
                    return;
                }

                id = value;

                this.OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// As the version column, this value lets LINQ to SQL detect concurrent updates. The setter
        /// has no equality check, because comparing arrays with == would only compare references,
        /// so every assignment raises the notification.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return timeStamp;
            }

            set
            {
                timeStamp = value;

                this.OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdCliente
        {
            get
            {
                return idCliente;
            }

            set
            {
                if (idCliente == value)
                {
                    return;
                }

                idCliente = value;
                // Chave is built from this value, so listeners of the key are told as well.
                this.OnPropertyChanged("Chave");
                this.OnPropertyChanged("IdCliente");
            }
        }

        [Column]
        public int? IdObrigacao
        {
            get
            {
                return idObrigacao;
            }

            set
            {
                if (idObrigacao == value)
                {
                    return;
                }

                idObrigacao = value;
                // A change here changes the first six characters of Chave.
                this.OnPropertyChanged("Chave");
                this.OnPropertyChanged("IdObrigacao");
            }
        }

        [Column]
        public int? IdUsuario
        {
            get
            {
                return idUsuario;
            }

            set
            {
                if (idUsuario == value)
                {
                    return;
                }

                idUsuario = value;

                this.OnPropertyChanged("IdUsuario");
            }
        }

        [Column]
        public DateTime DataAgendada
        {
            get
            {
                return dataAgendada;
            }

            set
            {
                if (dataAgendada == value)
                {
                    return;
                }

                // SpecifyKind only relabels the value as UTC and does not shift its clock time.
                // The equality check above compares ticks and ignores Kind, so a value that
                // differs only in Kind is skipped. DiasFaltantes and Chave both read this date, so
                // both are notified.
                dataAgendada = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.OnPropertyChanged("DiasFaltantes");
                this.OnPropertyChanged("Chave");
                this.OnPropertyChanged("DataAgendada");
            }
        }

        /// <summary>
        /// A chave para efeito de agrupamento.
        /// </summary>
        public string Chave
        {
            get
            {
                // The key is computed on each read and has no backing field, so it is not
                // persisted. It changes only through the setters that raise "Chave".
                return MontaChave(this.IdObrigacao, this.IdCliente, this.DataAgendada);
            }
        }

        [Column]
        public string Nome
        {
            get
            {
                return nome;
            }

            set
            {
                if (nome == value)
                {
                    return;
                }

                nome = value;

                this.OnPropertyChanged("Nome");
            }
        }

        [Column]
        public string Situacao
        {
            get
            {
                return situacao;
            }

            set
            {
                if (situacao == value)
                {
                    return;
                }

                situacao = value;

                this.OnPropertyChanged("Situacao");
            }
        }

        [Column]
        public string NumeroDocumento
        {
            get
            {
                return numeroDocumento;
            }

            set
            {
                if (numeroDocumento == value)
                {
                    return;
                }

                numeroDocumento = value;

                this.OnPropertyChanged("NumeroDocumento");
            }
        }

        [Column]
        public DateTime? DataDaUltimaAtualizacao
        {
            get
            {
                return dataDaUltimaAtualizacao;
            }

            set
            {
                if (dataDaUltimaAtualizacao == value)
                {
                    return;
                }

                dataDaUltimaAtualizacao = value;

                this.OnPropertyChanged("DataDaUltimaAtualizacao");
            }
        }

        [Column]
        public string Observacao
        {
            get
            {
                return this.observacao;
            }

            set
            {
                if (this.observacao == value)
                {
                    return;
                }

                this.observacao = value;

                this.OnPropertyChanged("Observacao");
            }
        }

        /// <summary>
        /// This property and the ones after it have no Column attribute, so the mapping neither
        /// loads nor saves them.
        /// </summary>
        public string TipoDeObrigacao
        {
            get
            {
                return this.tipoDeObrigacao;
            }

            set
            {
                if (this.tipoDeObrigacao == value)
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
                if (this.nomeDoCliente == value)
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
                if (this.cnpjCpfDoCliente == value)
                {
                    return;
                }

                this.cnpjCpfDoCliente = value;

                this.OnPropertyChanged("CnpjCpfDoCliente");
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
                if (this.nomeDoUsuario == value)
                {
                    return;
                }

                this.nomeDoUsuario = value;

                this.OnPropertyChanged("NomeDoUsuario");
            }
        }

        public bool DocumentoObrigatorio
        {
            get
            {
                return this.documentoObrigatorio;
            }

            set
            {
                if (this.documentoObrigatorio == value)
                {
                    return;
                }

                this.documentoObrigatorio = value;

                this.OnPropertyChanged("DocumentoObrigatorio");
            }
        }

        public DateTime DataInicialObrigacao
        {
            get
            {
                return this.dataInicialObrigacao;
            }

            set
            {
                if (this.dataInicialObrigacao == value)
                {
                    return;
                }

                this.dataInicialObrigacao = value;

                this.OnPropertyChanged("DataInicialObrigacao");
            }
        }

        public int DiasFaltantes
        {
            get
            {
                // Subtracts today's local midnight from the stored ticks. The UTC label set in
                // DataAgendada does not affect DateTime subtraction. Days truncates toward zero: a
                // date three days and eighteen hours ahead gives 3, and a date two days past gives
                // -2.
                return (this.DataAgendada - DateTime.Today).Days;
            }
        }

        /// <summary>
        /// This selection flag is not a column and exists only on the in-memory object.
        /// </summary>
        private bool isChecked;

        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }

            set
            {
                if (this.isChecked == value)
                {
                    return;
                }

                this.isChecked = value;

                this.OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Builds a fixed-width key from the obligation id and client id, each padded to six
        /// digits, then the four-digit year and the two-digit month. Example: obligation 12, client
        /// 345, month 3 gives "000012", "000345", the year and "03", for 18 characters. The day is
        /// ignored, so all schedules of one obligation and client in the same month share a key. An
        /// id above 999999 or below zero lengthens its segment and breaks the fixed width. The
        /// method reads only its parameters and never the instance's fields.
        /// </summary>
        public string MontaChave(int? idObrigacao, int idCliente, DateTime dataAgendada)
        {
            string chave;
            string codigoDaObrigacao;
            string codigoDoCliente;
            string ano;
            string mes;

            if (idObrigacao != null)
            {
                codigoDaObrigacao = ((int)idObrigacao).ToString("000000");
            }
            else
            {
                // A null obligation id is padded like zero, so null and 0 produce the same key.
                codigoDaObrigacao = "000000";
            }

            codigoDoCliente = idCliente.ToString("000000");
            ano = dataAgendada.Year.ToString("0000");
            mes = dataAgendada.Month.ToString("00");
            chave = codigoDaObrigacao + codigoDoCliente + ano + mes;

            return chave;
        }

        /// <summary>
        /// Assigns every property through its setter, so the unchanged-value checks and
        /// notifications run on destino. DataAgendada is relabeled as UTC again along the way. The
        /// receiver is not used; only the two arguments are read or written. TimeStamp is a byte
        /// array, so origem and destino end up referring to the same array.
        /// </summary>
        public void Copy(ObrigacaoAgendada origem, ObrigacaoAgendada destino)
        {
            destino.CnpjCpfDoCliente = origem.CnpjCpfDoCliente;
            destino.DataAgendada = origem.DataAgendada;
            destino.DataDaUltimaAtualizacao = origem.DataDaUltimaAtualizacao;
            destino.DataInicialObrigacao = origem.DataInicialObrigacao;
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

        /// <summary>
        /// Produces a new instance with all fields copied through Copy. Because the array is
        /// shared, the clone is only a shallow copy.
        /// </summary>
        public ObrigacaoAgendada Clone()
        {
            ObrigacaoAgendada clone;

            clone = new ObrigacaoAgendada();
            this.Copy(this, clone);

            return clone;
        }
    }
}
