/*
 * Maps one row of ValorDeMoeda through LINQ to SQL: an IdMoeda, a buy value, a sell value and the
 * Data they belong to, plus a generated key and a version column. Every setter except TimeStamp's
 * notifies through the inherited OnPropertyChanged only when the value differs.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ValorDeMoeda")]
    public class ValorDeMoedaEntity : BasicEntity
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

		private int idMoeda;
        [Column]
        public int IdMoeda
        {
            get { return this.idMoeda; }
            set
            {
                if (this.idMoeda != value)
                {
                    this.idMoeda = value;
                    OnPropertyChanged("IdMoeda");
                }
            }
        }

		/// <summary>
		/// Buy and sell are stored as separate non-null decimals, and nothing in this class relates
		/// one to the other.
		/// </summary>
		private decimal valorCompra;
        [Column]
        public decimal ValorCompra
        {
            get { return this.valorCompra; }
            set
            {
                if (this.valorCompra != value)
                {
                    this.valorCompra = value;
                    OnPropertyChanged("ValorCompra");
                }
            }
        }

		private decimal valorVenda;
        [Column]
        public decimal ValorVenda
        {
            get { return this.valorVenda; }
            set
            {
                if (this.valorVenda != value)
                {
                    this.valorVenda = value;
                    OnPropertyChanged("ValorVenda");
                }
            }
        }

        private DateTime data;
        [Column]
        public DateTime Data
        {
            get { return this.data; }
            set
            {
                // Unlike DataDaEntrega in ConfirmacaoDeEntregaEntity, Data is stored with whatever
                // Kind it arrives with. This check compares ticks only, so the same time with
                // another Kind raises nothing and keeps the old Kind.
                if (this.data != value)
                {
                    this.data = value;
                    OnPropertyChanged("Data");
                }
            }
        }

    }
}
