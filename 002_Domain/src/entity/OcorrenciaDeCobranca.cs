/*
 * Maps the OcorrenciaDeCobranca table through LINQ to SQL: each row carries a date, an IdArquivo
 * int reference, the texts NossoNumero, Codigo and Mensagem, a bool flag and an optional IdTipo.
 * Setters compare before storing: ordinal comparison for text, lifted comparison for the nullable
 * IdTipo and plain value comparison for the rest. They call OnPropertyChanged only on a real
 * change, while TimeStamp is set and announced on every assignment.
 */
using RENRAVO.Infra;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class OcorrenciaDeCobranca : BasicEntity
    {
        #region Atributos

        private int _Id;

        private byte[] _TimeStamp;

        private DateTime _DataDaOcorrencia;

        private int _IdArquivo;

        private string _NossoNumero;

        private bool _IsPagamento;

        private string _Codigo;

        private int? _IdTipo;

        private string _Mensagem;

        #endregion Atributos

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return this._Id; }
            set
            {
                if (this._Id != value)
                {
                    this._Id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this._TimeStamp; }
            set
            {
                this._TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// Compared by ticks only, so changing just the DateTimeKind of an equal instant is not
        /// treated as a change.
        /// </summary>
        [Column()]
        public DateTime DataDaOcorrencia
        {
            get { return this._DataDaOcorrencia; }
            set
            {
                if (this._DataDaOcorrencia != value)
                {
                    this._DataDaOcorrencia = value;
                    this.OnPropertyChanged("DataDaOcorrencia");
                }
            }
        }

        /// <summary>
        /// A non-nullable int, so every occurrence row carries an IdArquivo value, 0 if it was
        /// never assigned.
        /// </summary>
        [Column()]
        public int IdArquivo
        {
            get { return this._IdArquivo; }
            set
            {
                if (this._IdArquivo != value)
                {
                    this._IdArquivo = value;
                    this.OnPropertyChanged("IdArquivo");
                }
            }
        }

        [Column()]
        public string NossoNumero
        {
            get { return this._NossoNumero; }
            set
            {
                if (!String.Equals(this._NossoNumero, value, StringComparison.Ordinal))
                {
                    this._NossoNumero = value;
                    this.OnPropertyChanged("NossoNumero");
                }
            }
        }

        /// <summary>
        /// DbType declares the column as smallint rather than the default type for a bool, and LINQ
        /// to SQL converts between the two when reading and writing.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool IsPagamento
        {
            get { return this._IsPagamento; }
            set
            {
                if (this._IsPagamento != value)
                {
                    this._IsPagamento = value;
                    this.OnPropertyChanged("IsPagamento");
                }
            }
        }

        [Column()]
        public string Codigo
        {
            get { return this._Codigo; }
            set
            {
                if (!String.Equals(this._Codigo, value, StringComparison.Ordinal))
                {
                    this._Codigo = value;
                    this.OnPropertyChanged("Codigo");
                }
            }
        }
        
        /// <summary>
        /// Nullable, so a row may have no type: null maps to a database NULL. The lifted != treats
        /// null replacing null as unchanged, but null replacing 3 as a change.
        /// </summary>
        [Column()]
        public int? IdTipo
        {
            get { return this._IdTipo; }
            set
            {
                if (this._IdTipo != value)
                {
                    this._IdTipo = value;
                    this.OnPropertyChanged("IdTipo");
                }
            }
        }

        [Column()]
        public string Mensagem
        {
            get { return this._Mensagem; }
            set
            {
                // Ordinal comparison, so a message that differs only in letter case or accents
                // still counts as changed.
                if (!String.Equals(this._Mensagem, value, StringComparison.Ordinal))
                {
                    this._Mensagem = value;
                    this.OnPropertyChanged("Mensagem");
                }
            }
        }

    }
}
