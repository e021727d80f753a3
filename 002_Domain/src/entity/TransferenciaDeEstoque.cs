/*
 * Maps one row of the TransferenciaDeEstoque table, named after the class by [Table], recording an
 * item, lot and quantity with a reference date and two location ids. LINQ to SQL fills Id from the
 * database on insert. It uses TimeStamp as the row version for its concurrency check on update and
 * delete. Every setter except TimeStamp's stores and calls OnPropertyChanged only when the new
 * value differs, so reassigning an equal value is silent.
 */
using System;
using System.CodeDom.Compiler;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class TransferenciaDeEstoque : BasicEntity
    {
        private int _Id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if (this._Id != value)
                {
                    this._Id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        private byte[] _TimeStamp;
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this._TimeStamp;
            }
            set
            {
                // This always notifies, since comparing arrays with != would only compare
                // references.
                this._TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        private DateTime _DataReferencia;
        [Column]
        public DateTime DataReferencia
        {
            get
            {
                return this._DataReferencia;
            }
            set
            {
                // Equal Ticks count as equal whatever the Kind, so a value for the same instant
                // with another Kind is not stored.
                if (this._DataReferencia != value)
                {
                    this._DataReferencia = value;
                    this.OnPropertyChanged("DataReferencia");
                }
            }
        }

        /// <summary>
        /// Origin and destination are set independently, and each int id reads 0 until assigned.
        /// </summary>
        private int _IdLocalDeOrigem;
        [Column]
        public int IdLocalDeOrigem
        {
            get
            {
                return this._IdLocalDeOrigem;
            }
            set
            {
                if (this._IdLocalDeOrigem != value)
                {
                    this._IdLocalDeOrigem = value;
                    this.OnPropertyChanged("IdLocalDeOrigem");
                }
            }
        }

        private int _IdLocalDeDestino;
        [Column]
        public int IdLocalDeDestino
        {
            get
            {
                return this._IdLocalDeDestino;
            }
            set
            {
                if (this._IdLocalDeDestino != value)
                {
                    this._IdLocalDeDestino = value;
                    this.OnPropertyChanged("IdLocalDeDestino");
                }
            }
        }

        private int _IdItemDeEstoque;
        [Column]
        public int IdItemDeEstoque
        {
            get
            {
                return this._IdItemDeEstoque;
            }
            set
            {
                if (this._IdItemDeEstoque != value)
                {
                    this._IdItemDeEstoque = value;
                    this.OnPropertyChanged("IdItemDeEstoque");
                }
            }
        }

        private string _NumeroDoLote;
        [Column]
        public string NumeroDoLote
        {
            get
            {
                return this._NumeroDoLote;
            }
            set
            {
                // String != compares contents, not references, so an equal string built elsewhere
                // does not notify, while going from null to an empty string does count as a
                // change.
                if (this._NumeroDoLote != value)
                {
                    this._NumeroDoLote = value;
                    this.OnPropertyChanged("NumeroDoLote");
                }
            }
        }

        private decimal _Quantidade;
        [Column]
        public decimal Quantidade
        {
            get
            {
                return this._Quantidade;
            }
            set
            {
                // Decimal comparison ignores trailing zeros, so 5 and 5.000 are equal and the
                // stored scale stays as first set.
                if (this._Quantidade != value)
                {
                    this._Quantidade = value;
                    this.OnPropertyChanged("Quantidade");
                }
            }
        }

    }
}
