/*
 * Maps an ItemDeAutorizacaoDePagamento row: one IdContaAPagar linked to one IdAutorizacao, with
 * the amount authorized for it. Each setter writes its field and raises OnPropertyChanged, but
 * skips the notification when the new value equals the old one. TimeStamp is the exception and
 * always raises. ValorAutorizado is held as a decimal.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ItemDeAutorizacaoDePagamento")]
    public class ItemDeAutorizacaoDePagamentoEntity : BasicEntity
    {
        int _Id;
        byte[] _timeStamp;
        int _IdContaAPagar;
        int _IdAutorizacao;
        decimal _ValorAutorizado;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return this._Id; }
            set
            {
                if (this._Id != value)
                {
                    this._Id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// This is the version column. When the stored version no longer matches, LINQ to SQL
        /// reports an update as a change conflict.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this._timeStamp; }
            set
            {
                this._timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdContaAPagar
        {
            get { return this._IdContaAPagar; }
            set
            {
                if (this._IdContaAPagar != value)
                {
                    this._IdContaAPagar = value;
                    OnPropertyChanged("IdContaAPagar");
                }
            }
        }

        /// <summary>
        /// This links the item to its authorization. Several items can share one IdAutorizacao,
        /// because nothing here restricts it.
        /// </summary>
        [Column]
        public int IdAutorizacao
        {
            get { return this._IdAutorizacao; }
            set
            {
                if (this._IdAutorizacao != value)
                {
                    this._IdAutorizacao = value;
                    OnPropertyChanged("IdAutorizacao");
                }
            }
        }

        [Column]
        public decimal ValorAutorizado
        {
            get { return this._ValorAutorizado; }
            set
            {
                // Decimal.Equals compares the numeric value and ignores scale. Changing 10.0 to
                // 10.00 raises no notification and keeps the old scale.
                if (!Decimal.Equals(this._ValorAutorizado, value))
                {
                    this._ValorAutorizado = value;
                    OnPropertyChanged("ValorAutorizado");
                }
            }
        }
    }
}
