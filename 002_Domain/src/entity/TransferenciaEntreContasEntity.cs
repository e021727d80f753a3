/*
 * Maps the TransferenciaEntreContas table through LINQ to SQL attributes, with one backing field
 * per column and a property over it. Id is generated by the database, and TimeStamp is the row
 * version checked on update. Every setter except TimeStamp notifies through OnPropertyChanged only
 * when the new value is unequal to the stored one, using each type's own equality, which matters
 * for the DateTime and decimal columns.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "TransferenciaEntreContas")]
    public class TransferenciaEntreContasEntity : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        private System.DateTime _Data;
        private int _IdTipoDeTransferencia;
        private string _Descricao;
        private decimal _Valor;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((this._Id != value))
                {
                    this._Id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this._TimeStamp;
            }
            set
            {
                this._TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// DateTime inequality compares ticks only, so a value that differs only in Kind is treated
        /// as unchanged and is not stored.
        /// </summary>
        [Column]
        public System.DateTime Data
        {
            get
            {
                return this._Data;
            }
            set
            {
                if ((this._Data != value))
                {
                    this._Data = value;
                    this.OnPropertyChanged("Data");
                }
            }
        }

        [Column]
        public int IdTipoDeTransferencia
        {
            get
            {
                return this._IdTipoDeTransferencia;
            }
            set
            {
                if ((this._IdTipoDeTransferencia != value))
                {
                    this._IdTipoDeTransferencia = value;
                    this.OnPropertyChanged("IdTipoDeTransferencia");
                }
            }
        }

        /// <summary>
        /// String comparison is by contents, so setting an identical text raises nothing, while
        /// switching between null and an empty string does notify.
        /// </summary>
        [Column]
        public string Descricao
        {
            get
            {
                return this._Descricao;
            }
            set
            {
                if ((this._Descricao != value))
                {
                    this._Descricao = value;
                    this.OnPropertyChanged("Descricao");
                }
            }
        }

        /// <summary>
        /// Decimal inequality is numeric and ignores scale, so with 1.0m stored, assigning 1.00m is
        /// no change and keeps the old scale, while assigning 1.01m stores and notifies.
        /// </summary>
        [Column]
        public decimal Valor
        {
            get
            {
                return this._Valor;
            }
            set
            {
                if ((this._Valor != value))
                {
                    this._Valor = value;
                    this.OnPropertyChanged("Valor");
                }
            }
        }
    }
}
