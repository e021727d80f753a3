/*
 * Maps one DescontoEmFolhaDePagamento row through LINQ to SQL: a value tied to a FolhaDePagamento
 * record by IdFolha and to an event row by IdEvento. It has the same column layout as the Provento
 * and Tributo entities. Every setter except TimeStamp stores and notifies only when the value
 * differs. The key is generated by the database, and TimeStamp is the concurrency version column.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "DescontoEmFolhaDePagamento")]
    public class DescontoEmFolhaDePagamentoEntity : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        private int _IdFolha;
        private int _IdEvento;
        private decimal _Valor;

        #region Propriedades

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
        /// The setter has no equality check, so each assignment notifies, even with an identical
        /// array.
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

        [Column]
        public int IdFolha
        {
            get { return _IdFolha; }
            set
            {
                if (_IdFolha != value)
                {
                    _IdFolha = value;
                    OnPropertyChanged("IdFolha");
                }
            }
        }

        /// <summary>
        /// This is a bare integer with no association attribute, so LINQ to SQL only stores the id
        /// and loads no related row.
        /// </summary>
        [Column]
        public int IdEvento
        {
            get { return _IdEvento; }
            set
            {
                if (_IdEvento != value)
                {
                    _IdEvento = value;
                    OnPropertyChanged("IdEvento");
                }
            }
        }

        [Column]
        public decimal Valor
        {
            get { return _Valor; }
            set
            {
                // The value is stored as given, with no sign or range check; 0 and negative
                // amounts are accepted, and 2.50 after 2.5 is skipped because decimal equality
                // ignores scale.
                if (_Valor != value)
                {
                    _Valor = value;
                    OnPropertyChanged("Valor");
                }
            }
        }

        #endregion

    }

}
