/*
 * Maps a row of the DescontoEmFaturaPadrao table through LINQ to SQL. Beside the mapped columns,
 * it carries four properties with no Column attribute: data about the linked accounting account
 * and a flag. Every setter compares against the stored field first and calls OnPropertyChanged
 * with the property's name only on a real change. TimeStamp is the exception and reports on each
 * assignment. FaturaPadrao holds these objects in its Descontos list, but the link back is only
 * the IdFaturaPadrao number.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    [Table]
    public class DescontoEmFaturaPadrao : BasicEntity
    {
        private int _id;
        private byte[] _timeStamp;
        private string _nome;
        private int _idFaturaPadrao;
        private int _idContaContabil;
        private decimal _percentagem;
        private int _codigoReduzidoDaContaContabil;
        private string _classificacaoDaContaContabil;
        private string _nomeDaContaContabil;
        private bool _sumario;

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

        /// <summary>
        /// IsVersion makes LINQ to SQL add this value to the WHERE clause of updates and deletes. A
        /// row changed elsewhere since it was read makes SubmitChanges report a change conflict
        /// instead of overwriting it. The setter has no equality guard, so even assigning the same
        /// array raises the event.
        /// </summary>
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
        public string Nome
        {
            get
            {
                return _nome;
            }
            set
            {
                // Ordinal comparison is case-sensitive and treats two nulls as equal, so changing
                // only the letter case of a name counts as a change.
                if (string.Equals(_nome, value, StringComparison.Ordinal)) return;
                _nome = value;
                OnPropertyChanged("Nome");
            }
        }

        [Column]
        public int IdFaturaPadrao
        {
            get
            {
                return _idFaturaPadrao;
            }
            set
            {
                if (_idFaturaPadrao == value) return;
                _idFaturaPadrao = value;
                OnPropertyChanged("IdFaturaPadrao");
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

        /// <summary>
        /// Decimal(12,6) keeps six digits after the point and six before it, so the largest value
        /// is 999999.999999; 12.5 is stored as 12.500000.
        /// </summary>
        [Column(DbType = "Decimal(12,6)")]
        public decimal Percentagem
        {
            get
            {
                return _percentagem;
            }
            set
            {
                if (decimal.Equals(_percentagem, value)) return;
                _percentagem = value;
                OnPropertyChanged("Percentagem");
            }
        }

        /// <summary>
        /// No Column attribute: this and the three properties below are never loaded or saved by
        /// LINQ to SQL, so an object read from the table has 0, null and false here until code sets
        /// them.
        /// </summary>
        public int CodigoReduzidoDaContaContabil
        {
            get
            {
                return _codigoReduzidoDaContaContabil;
            }
            set
            {
                if (_codigoReduzidoDaContaContabil == value) return;
                _codigoReduzidoDaContaContabil = value;
                OnPropertyChanged("CodigoReduzidoDaContaContabil");
            }
        }

        public string ClassificacaoDaContaContabil
        {
            get
            {
                return _classificacaoDaContaContabil;
            }
            set
            {
                if (string.Equals(_classificacaoDaContaContabil, value, StringComparison.Ordinal)) return;
                _classificacaoDaContaContabil = value;
                OnPropertyChanged("ClassificacaoDaContaContabil");
            }
        }

        public string NomeDaContaContabil
        {
            get
            {
                return _nomeDaContaContabil;
            }
            set
            {
                if (string.Equals(_nomeDaContaContabil, value, StringComparison.Ordinal)) return;
                _nomeDaContaContabil = value;
                OnPropertyChanged("NomeDaContaContabil");
            }
        }

        public bool Sumario
        {
            get
            {
                return _sumario;
            }
            set
            {
                if (_sumario == value) return;
                _sumario = value;
                OnPropertyChanged("Sumario");
            }
        }
    }
}
