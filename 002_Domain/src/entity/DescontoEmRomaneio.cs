/*
 * Maps one table row through LINQ to SQL attributes, and each setter raises a change notification
 * naming its property. Every setter except TimeStamp returns early when the new value equals the
 * stored one, so reassigning a value fires nothing. Nine properties carry Column attributes and
 * are read and written by the mapping. NomeDoParametro has none, so it holds only what code
 * assigns after the row is loaded.
 */
using System;
using Domain.entity;
using RENRAVO.Infra;

namespace Domain.entity
{
    [global::System.Data.Linq.Mapping.Table]
    public class DescontoEmRomaneio : BasicEntity
    {
        private int id;
        /// <summary>
        /// The database generates this key on insert and LINQ to SQL writes it back through this
        /// setter, so a new, unsubmitted entity holds 0.
        /// </summary>
        [global::System.Data.Linq.Mapping.Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }
        private byte[] timeStamp;
        /// <summary>
        /// This is the row-version column. LINQ to SQL compares it on update and delete to detect
        /// that the row changed since it was read, and refreshes it after a submit. With no
        /// equality check, every assignment raises a notification.
        /// </summary>
        [global::System.Data.Linq.Mapping.Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }		
        private int idRomaneio;
        [global::System.Data.Linq.Mapping.Column]
        public int IdRomaneio
        {
            get { return idRomaneio; }
            set
            {
                if (idRomaneio == value) return;
                idRomaneio = value;
                OnPropertyChanged("IdRomaneio");
            }
        }
        private string tipo;
        [global::System.Data.Linq.Mapping.Column]
        public string Tipo
        {
            get { return tipo; }
            set
            {
                // The ordinal comparison is case-sensitive: changing "a" to "A" notifies, while
                // null replaced by null does not.
                if (string.Equals(tipo, value, StringComparison.Ordinal)) return;
                tipo = value;
                OnPropertyChanged("Tipo");
            }
        }
        private int idVariavel;
        [global::System.Data.Linq.Mapping.Column]
        public int IdVariavel
        {
            get { return idVariavel; }
            set
            {
                if (idVariavel == value) return;
                idVariavel = value;
                OnPropertyChanged("IdVariavel");
            }
        }
        private int pesoBase;
        [global::System.Data.Linq.Mapping.Column]
        public int PesoBase
        {
            get { return pesoBase; }
            set
            {
                if (pesoBase == value) return;
                pesoBase = value;
                OnPropertyChanged("PesoBase");
            }
        }
        private decimal percentagemObservada;
        [global::System.Data.Linq.Mapping.Column]
        public decimal PercentagemObservada
        {
            get { return percentagemObservada; }
            set
            {
                // decimal.Equals compares numeric value and ignores scale, so 1.0 replaced by 1.00
                // counts as unchanged and nothing is raised.
                if (decimal.Equals(percentagemObservada, value)) return;
                percentagemObservada = value;
                OnPropertyChanged("PercentagemObservada");
            }
        }
        private decimal percentagemDesconto;
        /// <summary>
        /// Decimal(14,6) leaves 8 digits before the point and 6 after it, so a value such as
        /// 12.3456789 cannot keep its seventh fractional digit in this column.
        /// </summary>
        [global::System.Data.Linq.Mapping.Column(DbType = "Decimal(14,6)")]
        public decimal PercentagemDesconto
        {
            get { return percentagemDesconto; }
            set
            {
                // As with PercentagemObservada, a value that differs only in trailing zeros is
                // treated as the same and does not notify.
                if (decimal.Equals(percentagemDesconto, value)) return;
                percentagemDesconto = value;
                OnPropertyChanged("PercentagemDesconto");
            }
        }
        private int pesoDesconto;
        [global::System.Data.Linq.Mapping.Column]
        public int PesoDesconto
        {
            get { return pesoDesconto; }
            set
            {
                if (pesoDesconto == value) return;
                pesoDesconto = value;
                OnPropertyChanged("PesoDesconto");
            }
        }
        private string nomeDoParametro;
        /// <summary>
        /// With no Column attribute, this is never read from or written to the table. After a load
        /// it stays null until code sets it, and whatever is set is not saved.
        /// </summary>
        public string NomeDoParametro
        {
            get { return nomeDoParametro; }
            set
            {
                if (string.Equals(nomeDoParametro, value, StringComparison.Ordinal)) return;
                nomeDoParametro = value;
                OnPropertyChanged("NomeDoParametro");
            }
        }
    }
}
