/*
 * Maps each row of the ContratoDeMutuo table to an object through LINQ to SQL attributes, with one
 * private backing field per column and a property that reads and writes it. Every setter except
 * TimeStamp compares the incoming value with the stored one, and only when they differ stores it
 * and calls OnPropertyChanged with the property's own name, so assigning an equal value raises
 * nothing. Id and TimeStamp override members of BasicEntity. The database fills Id on insert, and
 * TimeStamp is the row version that LINQ to SQL uses for concurrency checks.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ContratoDeMutuo")]
    public class ContratoDeMutuoEntity : BasicEntity
    {
        /// <summary>
        /// Stays 0 on a new object until the database assigns the key; because the column is
        /// IsDbGenerated, LINQ to SQL reads the generated value back after the insert.
        /// </summary>
        private int _Id;
        private byte[] _TimeStamp;
        private bool _Ativo;
        private System.DateTime _Data;
        private int _IdCedente;
        private int _IdFavorecido;
        private int _IdContaContabilCedente;
        private int _IdContaContabilFavorecido;
        private bool _PermitePagamentos;
        private System.Nullable<int> _IdContaCorrentePagamentos;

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

        /// <summary>
        /// As the version column, its current value goes into the WHERE clause of updates, so an
        /// update fails with a change conflict if another writer changed the row after it was read.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this._TimeStamp;
            }
            // This setter has no equality test, so every assignment raises the notification, even
            // one that passes the same array.
            set
            {
                this._TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// DbType declares the server column as smallint, while the property exposes it as bool.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool Ativo
        {
            get
            {
                return this._Ativo;
            }
            set
            {
                if ((this._Ativo != value))
                {
                    this._Ativo = value;
                    this.OnPropertyChanged("Ativo");
                }
            }
        }

        [Column]
        public System.DateTime Data
        {
            get
            {
                return this._Data;
            }
            set
            {
                // DateTime inequality compares ticks only, so assigning the same instant with a
                // different Kind counts as no change and keeps the stored Kind.
                if ((this._Data != value))
                {
                    this._Data = value;
                    this.OnPropertyChanged("Data");
                }
            }
        }

        [Column]
        public int IdCedente
        {
            get
            {
                return this._IdCedente;
            }
            set
            {
                if ((this._IdCedente != value))
                {
                    this._IdCedente = value;
                    this.OnPropertyChanged("IdCedente");
                }
            }
        }

        [Column]
        public int IdFavorecido
        {
            get
            {
                return this._IdFavorecido;
            }
            set
            {
                if ((this._IdFavorecido != value))
                {
                    this._IdFavorecido = value;
                    this.OnPropertyChanged("IdFavorecido");
                }
            }
        }

        [Column]
        public int IdContaContabilCedente
        {
            get
            {
                return this._IdContaContabilCedente;
            }
            set
            {
                if ((this._IdContaContabilCedente != value))
                {
                    this._IdContaContabilCedente = value;
                    this.OnPropertyChanged("IdContaContabilCedente");
                }
            }
        }

        [Column]
        public int IdContaContabilFavorecido
        {
            get
            {
                return this._IdContaContabilFavorecido;
            }
            set
            {
                if ((this._IdContaContabilFavorecido != value))
                {
                    this._IdContaContabilFavorecido = value;
                    this.OnPropertyChanged("IdContaContabilFavorecido");
                }
            }
        }

        [Column(DbType = "smallint")]
        public bool PermitePagamentos
        {
            get
            {
                return this._PermitePagamentos;
            }
            set
            {
                if ((this._PermitePagamentos != value))
                {
                    this._PermitePagamentos = value;
                    this.OnPropertyChanged("PermitePagamentos");
                }
            }
        }

        /// <summary>
        /// Nullable column: assigning null over null, or 5 over 5, is no change, while 5 over null,
        /// or null over 5, stores the value and notifies.
        /// </summary>
        [Column]
        public System.Nullable<int> IdContaCorrentePagamentos
        {
            get
            {
                return this._IdContaCorrentePagamentos;
            }
            set
            {
                if ((this._IdContaCorrentePagamentos != value))
                {
                    this._IdContaCorrentePagamentos = value;
                    this.OnPropertyChanged("IdContaCorrentePagamentos");
                }
            }
        }
    }
}
