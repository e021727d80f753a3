/*
 * Maps the QuebraTecnica table through LINQ to SQL. Each row ties a date to an IdItemDeEstoque and
 * an IdLocalDeArmazenagem reference, a text NumeroDoLote, and two decimal values, Percentagem and
 * Quantidade. The class computes nothing between these values. Every setter except TimeStamp
 * stores its value and calls OnPropertyChanged only when the value differs from the current one.
 */
using RENRAVO.Infra;
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class QuebraTecnica : BasicEntity
    {
        #region Atributos

        private int _Id;

        private byte[] _TimeStamp;

        private DateTime _Data;

        private int _IdItemDeEstoque;

        private int _IdLocalDeArmazenagem;

        private string _NumeroDoLote;

        private decimal _Percentagem;

        private decimal _Quantidade;

        #endregion Atributos

        /// <summary>
        /// Generated by the database at insert and written back by LINQ to SQL.
        /// </summary>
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
        /// DateTime != compares ticks and ignores Kind, so switching only the Kind is not treated
        /// as a change.
        /// </summary>
        [Column()]
        public DateTime Data
        {
            get { return this._Data; }
            set
            {
                if (this._Data != value)
                {
                    this._Data = value;
                    this.OnPropertyChanged("Data");
                }
            }
        }

        [Column()]
        public int IdItemDeEstoque
        {
            get { return this._IdItemDeEstoque; }
            set
            {
                if (this._IdItemDeEstoque != value)
                {
                    this._IdItemDeEstoque = value;
                    this.OnPropertyChanged("IdItemDeEstoque");
                }
            }
        }

        [Column()]
        public int IdLocalDeArmazenagem
        {
            get { return this._IdLocalDeArmazenagem; }
            set
            {
                if (this._IdLocalDeArmazenagem != value)
                {
                    this._IdLocalDeArmazenagem = value;
                    this.OnPropertyChanged("IdLocalDeArmazenagem");
                }
            }
        }

        [Column()]
        public string NumeroDoLote
        {
            get { return this._NumeroDoLote; }
            set
            {
                // Ordinal comparison that accepts null: "L01" replacing "l01" is a change, while
                // null replacing null is not.
                if (!String.Equals(this._NumeroDoLote, value, StringComparison.Ordinal))
                {
                    this._NumeroDoLote = value;
                    this.OnPropertyChanged("NumeroDoLote");
                }
            }
        }

        /// <summary>
        /// No link to Quantidade is kept: changing Percentagem neither recomputes nor checks
        /// Quantidade. Any decimal is accepted, including negatives or values above 100.
        /// </summary>
        [Column()]
        public decimal Percentagem
        {
            get { return this._Percentagem; }
            set
            {
                if (this._Percentagem != value)
                {
                    this._Percentagem = value;
                    this.OnPropertyChanged("Percentagem");
                }
            }
        }

        /// <summary>
        /// decimal equality ignores trailing zeros, so 5.0 replacing 5.00 is skipped and the stored
        /// value keeps the scale of 5.00.
        /// </summary>
        [Column()]
        public decimal Quantidade
        {
            get { return this._Quantidade; }
            set
            {
                if (this._Quantidade != value)
                {
                    this._Quantidade = value;
                    this.OnPropertyChanged("Quantidade");
                }
            }
        }

    }
}
