/*
 * Maps one row of the DescontoEmFatura table to an object through LINQ to SQL attributes. Each
 * column is backed by a private field and exposed by a property whose setter stores the value and
 * reports it through OnPropertyChanged. IdFatura and IdContaContabil are plain numbers, with no
 * association to other entities declared. Setters return early when the new value equals the
 * current one, so assigning what a property already holds raises nothing.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// The explicit Name is needed because the class name has an Entity suffix that the table
    /// lacks; without it LINQ to SQL would look for a table called DescontoEmFaturaEntity.
    /// </summary>
    [Table(Name = "DescontoEmFatura")]
    public class DescontoEmFaturaEntity : BasicEntity
    {
        private int _id;
        private byte[] _timeStamp;
        private int _idFatura;
        private int _idContaContabil;
        private string _nomeDoDesconto;
        private decimal _percentagem;
        private decimal _valor;

        /// <summary>
        /// IsDbGenerated lets the database assign the key on insert, and LINQ to SQL writes the new
        /// value back through this setter.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdFatura
        {
            get
            {
                return _idFatura;
            }
            set
            {
                if (_idFatura == value) return;
                _idFatura = value;
                OnPropertyChanged("IdFatura");
            }
        }

        [Column]
        public int IdContaContabil
        {
            get
            {
                return _idContaContabil;
            }
            set
            {
                if (_idContaContabil == value) return;
                _idContaContabil = value;
                OnPropertyChanged("IdContaContabil");
            }
        }

        [Column]
        public string NomeDoDesconto
        {
            get
            {
                return _nomeDoDesconto;
            }
            set
            {
                if (string.Equals(_nomeDoDesconto, value, StringComparison.Ordinal)) return;
                _nomeDoDesconto = value;
                OnPropertyChanged("NomeDoDesconto");
            }
        }

        [Column(DbType = "Decimal(12,6)")]
        public decimal Percentagem
        {
            get
            {
                return _percentagem;
            }
            set
            {
                // decimal.Equals compares by value, so going from 1.5 to 1.50 counts as no change
                // and the old scale is kept.
                if (decimal.Equals(_percentagem, value)) return;
                _percentagem = value;
                OnPropertyChanged("Percentagem");
            }
        }

        [Column]
        public decimal Valor
        {
            get
            {
                return _valor;
            }
            set
            {
                if (decimal.Equals(_valor, value)) return;
                _valor = value;
                OnPropertyChanged("Valor");
            }
        }
    }
}
