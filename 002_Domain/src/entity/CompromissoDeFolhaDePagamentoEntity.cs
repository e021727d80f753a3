/*
 * Maps one CompromissoDeFolhaDePagamento row through LINQ to SQL attributes. The row is tied to a
 * FolhaDePagamento record by IdFolha and carries IdContaContabil, IdFornecedor, an optional
 * IdContaAPagar, an optional due date and a value. Each mapped property keeps its own backing
 * field and, when the value changes, calls the inherited OnPropertyChanged with the property's
 * name. References to other rows are plain integer columns, not LINQ associations, so nothing is
 * loaded through them.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "CompromissoDeFolhaDePagamento")]
    public class CompromissoDeFolhaDePagamentoEntity : BasicEntity
    {
        /// <summary>
        /// Holds the due date as last relabelled to UTC by the Vencimento setter, or null.
        /// </summary>
        private DateTime? vencimento;
        private int _Id;
        private byte[] _TimeStamp;
        private int _IdFolha;
        private int _IdContaContabil;
        private int _IdFornecedor;
        private int? _IdContaAPagar;
        private decimal _Valor;

        #region Propriedades

        /// <summary>
        /// The database assigns the key on insert and LINQ to SQL reads it back into this property;
        /// until then an instance holds whatever was assigned, 0 by default.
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
        /// LINQ to SQL uses this row-version column to detect concurrent updates. The setter has no
        /// equality check, so every assignment calls OnPropertyChanged, even one with the same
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

        /// <summary>
        /// The lifted != treats null to null as no change, and null to a value, or a value to null,
        /// as a change.
        /// </summary>
        [Column]
        public int? IdContaAPagar
        {
            get { return _IdContaAPagar; }
            set
            {
                if (_IdContaAPagar != value)
                {
                    _IdContaAPagar = value;
                    OnPropertyChanged("IdContaAPagar");
                }
            }
        }

        [Column]
        public DateTime? Vencimento
        {
            get { return this.vencimento; }
            set
            {
                // This compares the incoming value before relabelling, and DateTime equality
                // ignores Kind. Assigning the same ticks with another Kind is therefore skipped,
                // and the stored Kind stays as it was.
                if (this.vencimento != value)
                {
                    // SpecifyKind only relabels the Kind and does not shift the clock: 10:00 Local
                    // is stored as 10:00 Utc. Null passes through unchanged.
                    this.vencimento = value == null ? (DateTime?)null : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                    OnPropertyChanged("Vencimento");
                }
            }
        }

        [Column]
        public decimal Valor
        {
            get { return _Valor; }
            set
            {
                // Decimal equality ignores scale, so assigning 5.00 when 5.0 is stored is skipped,
                // and the stored value keeps scale 5.0.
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
