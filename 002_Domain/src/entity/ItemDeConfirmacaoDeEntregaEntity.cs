/*
 * Maps one row of ItemDeConfirmacaoDeEntrega through LINQ to SQL, tying an IdConfirmacao to an
 * IdItemDeNota with a nullable quantity, unit value and total. The three amounts are independent
 * columns: nothing here computes ValorTotal from Quantidade and ValorUnitario. Every setter except
 * TimeStamp's notifies only when the value changes.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ItemDeConfirmacaoDeEntrega")]
    public class ItemDeConfirmacaoDeEntregaEntity : BasicEntity
    {
        private int id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return this.id; }
            set
            {
                if (this.id != value)
                {
                    this.id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        private byte[] timeStamp;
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

        /// <summary>
        /// This is a plain int, so an item with no confirmation assigned holds 0, not null.
        /// </summary>
        private int idConfirmacao;
        [Column]
        public int IdConfirmacao
        {
            get { return this.idConfirmacao; }
            set
            {
                if (this.idConfirmacao != value)
                {
                    this.idConfirmacao = value;
                    OnPropertyChanged("IdConfirmacao");
                }
            }
        }

        private int idItemDeNota;
        [Column]
        public int IdItemDeNota
        {
            get { return this.idItemDeNota; }
            set
            {
                if (this.idItemDeNota != value)
                {
                    this.idItemDeNota = value;
                    OnPropertyChanged("IdItemDeNota");
                }
            }
        }

		/// <summary>
		/// The lifted != on Nullable&lt;decimal&gt; means null to null raises nothing and null to 0
		/// raises a notification. Going from 2.0 to 2.00 raises nothing, because decimal equality
		/// ignores trailing zeros.
		/// </summary>
		private Nullable<decimal> quantidade;
        [Column]
        public Nullable<decimal> Quantidade
        {
            get { return this.quantidade; }
            set
            {
                if (this.quantidade != value)
                {
                    this.quantidade = value;
                    OnPropertyChanged("Quantidade");
                }
            }
        }

		private Nullable<decimal> valorUnitario;
        /// <summary>
        /// decimal(17,6) allows 17 digits with 6 after the point, which leaves 11 before it. A unit
        /// value needing a seventh decimal place cannot keep it in this column.
        /// </summary>
        [Column(DbType = "decimal(17,6)")]
        public Nullable<decimal> ValorUnitario
        {
            get { return this.valorUnitario; }
            set
            {
                if (this.valorUnitario != value)
                {
                    this.valorUnitario = value;
                    OnPropertyChanged("ValorUnitario");
                }
            }
        }

		private Nullable<decimal> valorTotal;
        [Column]
        public Nullable<decimal> ValorTotal
        {
            get { return this.valorTotal; }
            set
            {
                if (this.valorTotal != value)
                {
                    this.valorTotal = value;
                    OnPropertyChanged("ValorTotal");
                }
            }
        }

    }
}
