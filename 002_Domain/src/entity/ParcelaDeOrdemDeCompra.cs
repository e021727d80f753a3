/*
 * Maps one row of the ParcelaDeOrdemDeCompra table through LINQ to SQL: an IdOrdemDeCompra, a
 * NumeroParcela, a DataVencimento and a decimal Valor, each setter notifying through the inherited
 * OnPropertyChanged only when the value changes, except TimeStamp, which notifies on every
 * assignment.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class ParcelaDeOrdemDeCompra : BasicEntity
    {
        private DateTime dataVencimento;

        private int id;
        private byte[] timeStamp;        
        /// <summary>
        /// A plain int column with no association attribute, so no related object is loaded through
        /// it.
        /// </summary>
        private int idOrdemDeCompra;
        private int numeroParcela;
        private decimal valor;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return this.id; }
            set
            {
                if (this.id == value)
                    return;
                
                this.id = value;
                OnPropertyChanged("Id");
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this.timeStamp; }
            set
            {
                this.timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdOrdemDeCompra
        {
            get { return this.idOrdemDeCompra; }
            set
            {
                if (this.idOrdemDeCompra == value)
                    return;
                
                this.idOrdemDeCompra = value;
                OnPropertyChanged("IdOrdemDeCompra");
            }
        }

        [Column]
        public int NumeroParcela
        {
            get { return this.numeroParcela; }
            set
            {
                if (this.numeroParcela == value)
                    return;
                
                this.numeroParcela = value;
                OnPropertyChanged("NumeroParcela");
            }
        }

        [Column]
        public DateTime DataVencimento
        {
            get { return dataVencimento; }
            set
            {
                // DateTime.Equals compares ticks and ignores Kind, so assigning 10:00 Local over a
                // stored 10:00 Utc returns early and the stored value keeps its Utc label.
                if (DateTime.Equals(dataVencimento, value))
                    return;
                
                // SpecifyKind only relabels: 10:00 Local is stored as 10:00 Utc with the same
                // ticks; no time-zone conversion takes place.
                dataVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataVencimento");
            }
        }

        [Column]
        public decimal Valor
        {
            get { return this.valor; }
            set
            {
                // decimal.Equals ignores scale, so assigning 1.00m over a stored 1.0m counts as
                // unchanged and the old scale stays.
                if (decimal.Equals(this.valor, value))
                    return;
                
                this.valor = value;
                OnPropertyChanged("Valor");
            }
        }
    }
}
