/*
 * Maps one ParametroDeFolhaDePagamento row through LINQ to SQL, pairing an IdContaContabil with an
 * IdFornecedor under a database-generated key. Unlike the other payroll entities here, it has no
 * IdFolha, so a row stands on its own rather than belonging to one FolhaDePagamento record.
 * Setters notify only on change, except TimeStamp.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ParametroDeFolhaDePagamento")]
    public class ParametroDeFolhaDePagamentoEntity : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        private int _IdContaContabil;
        private int _IdFornecedor;

        #region Propriedades

        /// <summary>
        /// The database assigns this key on insert, and LINQ to SQL writes it back.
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
        /// This version column is compared by LINQ to SQL on update; the setter notifies on every
        /// assignment, even with the same array.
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

        /// <summary>
        /// These are plain ids with no association attributes. The setters accept any int, 0
        /// included, and do not check that the referenced rows exist.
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

        [Column]
        public int IdFornecedor
        {
            get { return _IdFornecedor; }
            set
            {
                if (_IdFornecedor != value)
                {
                    _IdFornecedor = value;
                    OnPropertyChanged("IdFornecedor");
                }
            }
        }

        #endregion
    }

}
