/*
 * Maps one ItemDeFolhaDePagamento row through LINQ to SQL. The row is an amount posted against an
 * IdContaContabil for the FolhaDePagamento record named by IdFolha, with a Natureza text. Setters
 * store and notify only on a real change, except TimeStamp, which notifies on every assignment.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ItemDeFolhaDePagamento")]
    public class ItemDeFolhaDePagamentoEntity : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        private int _IdFolha;
        private int _IdContaContabil;
        private string _Natureza;
        private decimal _Valor;

        #region Propriedades

        /// <summary>
        /// The database generates the key on insert and LINQ to SQL writes it back here after
        /// submission.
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

        /// <summary>
        /// This is the version column for LINQ to SQL concurrency checks; its setter notifies even
        /// when handed the same array.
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
        /// IdFolha and IdContaContabil are bare integer ids with no association attributes, so no
        /// related rows are loaded or validated here.
        /// </summary>
        [Column]
        public int IdContaContabil
        {
            get { return _IdContaContabil; }
            set
            {
                if (_IdContaContabil != value)
                {
                    _IdContaContabil = value;
                    OnPropertyChanged("IdContaContabil");
                }
            }
        }

        /// <summary>
        /// Natureza is an unconstrained string: the setter accepts any text, null included. Because
        /// the comparison is ordinal, a change only in letter case counts as a change and notifies.
        /// </summary>
        [Column]
        public string Natureza
        {
            get { return _Natureza; }
            set
            {
                if (_Natureza != value)
                {
                    _Natureza = value;
                    OnPropertyChanged("Natureza");
                }
            }
        }

        [Column]
        public decimal Valor
        {
            get { return _Valor; }
            set
            {
                // Decimal equality ignores scale, so 10.00 replacing 10.0 is treated as unchanged.
                // Negative values pass without any check.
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
