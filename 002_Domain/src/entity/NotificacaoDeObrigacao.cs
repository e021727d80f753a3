/*
 * Maps one NotificacaoDeObrigacao row through LINQ to SQL. The row holds send and due dates, ids
 * for IdObrigacao and IdCliente, an optional IdUsuario, a notice number and a Destinatarios text.
 * The bare [Table] attribute makes LINQ to SQL use the class name as the table name. Setters store
 * and notify only on change, except TimeStamp, which notifies on every assignment.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class NotificacaoDeObrigacao : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        private DateTime _DataEnvio;
        private DateTime _DataVencimento;
        private int _IdObrigacao;
        private int _IdCliente;
        private int? _IdUsuario;
        private int _NumeroDoAviso;
        private string _Destinatarios;

        #region Propriedades

        /// <summary>
        /// The database generates this key on insert, and LINQ to SQL reads it back after
        /// submission.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return _Id; }
            set
            {
                if (_Id != value)
                {
                    _Id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// The row-version column lets LINQ to SQL detect a concurrent update. The setter skips the
        /// equality check, so every assignment raises a notification.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                _TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// Unlike the payroll entities, these dates are stored with whatever Kind they arrive with;
        /// no UTC relabelling is applied.
        /// </summary>
        [Column]
        public DateTime DataEnvio
        {
            get { return _DataEnvio; }
            set
            {
                // DateTime equality ignores Kind, so a value with the same ticks but a different
                // Kind is not stored and the old Kind remains.
                if (_DataEnvio != value)
                {
                    _DataEnvio = value;
                    OnPropertyChanged("DataEnvio");
                }
            }
        }

        [Column]
        public DateTime DataVencimento
        {
            get { return _DataVencimento; }
            set
            {
                if (_DataVencimento != value)
                {
                    _DataVencimento = value;
                    OnPropertyChanged("DataVencimento");
                }
            }
        }

        [Column]
        public int IdObrigacao
        {
            get { return _IdObrigacao; }
            set
            {
                if (_IdObrigacao != value)
                {
                    _IdObrigacao = value;
                    OnPropertyChanged("IdObrigacao");
                }
            }
        }

        /// <summary>
        /// IdObrigacao and IdCliente are bare ids; nothing here loads or checks the rows they name.
        /// </summary>
        [Column]
        public int IdCliente
        {
            get { return _IdCliente; }
            set
            {
                if (_IdCliente != value)
                {
                    _IdCliente = value;
                    OnPropertyChanged("IdCliente");
                }
            }
        }

        /// <summary>
        /// The lifted != makes null to null no change, while moving between null and an id
        /// notifies.
        /// </summary>
        [Column]
        public int? IdUsuario
        {
            get { return _IdUsuario; }
            set
            {
                if (_IdUsuario != value)
                {
                    _IdUsuario = value;
                    OnPropertyChanged("IdUsuario");
                }
            }
        }

        /// <summary>
        /// The property is an int but the column is smallint, so only -32768 to 32767 fits in the
        /// database; the setter itself accepts any int.
        /// </summary>
        [Column(DbType = "smallint")]
        public int NumeroDoAviso
        {
            get { return _NumeroDoAviso; }
            set
            {
                if (_NumeroDoAviso != value)
                {
                    _NumeroDoAviso = value;
                    OnPropertyChanged("NumeroDoAviso");
                }
            }
        }

        /// <summary>
        /// This is stored as one string. The setter does no splitting or validation, and null and
        /// the empty string count as different values.
        /// </summary>
        [Column]
        public string Destinatarios
        {
            get { return _Destinatarios; }
            set
            {
                if (_Destinatarios != value)
                {
                    _Destinatarios = value;
                    OnPropertyChanged("Destinatarios");
                }
            }
        }

        #endregion
    }
}
