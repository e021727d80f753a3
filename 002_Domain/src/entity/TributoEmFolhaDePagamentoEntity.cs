/*
 * Maps one TributoEmFolhaDePagamento row through LINQ to SQL: a value tied to a FolhaDePagamento
 * record by IdFolha and to an event row by IdEvento, with the same layout as the Desconto and
 * Provento entities. The key comes from the database and TimeStamp is the concurrency version
 * column. Every other setter stores and notifies only on a real change.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "TributoEmFolhaDePagamento")]
    public class TributoEmFolhaDePagamentoEntity : BasicEntity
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
        /// With no equality check here, each assignment notifies, including one that reassigns the
        /// same array.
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
        /// This is a bare id with no association attribute; LINQ to SQL stores it without loading
        /// or checking the event row.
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
                // Decimal equality ignores scale, so 12.50 over a stored 12.5 does not notify.
                // Zero and negative values are accepted.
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
