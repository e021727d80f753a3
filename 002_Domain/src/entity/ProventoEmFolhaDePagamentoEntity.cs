/*
 * Maps one ProventoEmFolhaDePagamento row through LINQ to SQL: a value linked by IdFolha to a
 * FolhaDePagamento record and by IdEvento to an event row. Its layout matches the Desconto and
 * Tributo entities. Setters store and notify only on change, except TimeStamp, which notifies on
 * every assignment.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ProventoEmFolhaDePagamento")]
    public class ProventoEmFolhaDePagamentoEntity : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        private int _IdFolha;
        private int _IdEvento;
        private decimal _Valor;

        #region Propriedades

        /// <summary>
        /// The key is database-generated on insert and read back into this property by LINQ to SQL.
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
        /// IdFolha and IdEvento are bare integers with no association attributes, so LINQ to SQL
        /// stores the ids without loading related rows.
        /// </summary>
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
                // Decimal equality ignores scale, so 7.00 replacing 7.0 is skipped. No sign or
                // range check is made.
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
