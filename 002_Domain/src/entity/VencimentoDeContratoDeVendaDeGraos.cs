/*
 * Maps one due date of a grain sale contract to a table, with a quantity and an estimated value
 * for that due date. Setters raise change notifications only when the value differs, except
 * TimeStamp. IsSummary has no Column attribute, so it is not mapped to the table.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
	[Table]
	public class VencimentoDeContratoDeVendaDeGraos : BasicEntity
	{
        private System.DateTime data;
        private int id;
        private byte[] timeStamp;
        private int idContratoDeVenda;
        private int quantidade;
        private decimal valorEstimado;
        private bool isSummary;

		/// <summary>
		/// The database generates the key on insert.
		/// </summary>
		[Column (IsPrimaryKey = true, IsDbGenerated = true)]
		public override int Id
		{
			get { return id; }
			set { if (id != value){id = value;OnPropertyChanged("Id");}}
		}

        /// <summary>
        /// Version column for LINQ to SQL concurrency checks. It raises a notification on every
        /// assignment, even of the same array.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get{return timeStamp;}
            set{timeStamp = value;OnPropertyChanged("TimeStamp");}
        }
                
		[Column]
        public int IdContratoDeVenda{
            get { return idContratoDeVenda; }
            set { if (idContratoDeVenda != value){idContratoDeVenda = value;OnPropertyChanged("IdContratoDeVenda");}}
        }
        
        [Column] 
        public System.DateTime Data
        {
            get{ return this.data;}
            // Stored as UTC without converting the clock value. A value equal in ticks but
            // different in Kind counts as unchanged, so the stored Kind stays the same.
            set{ if (!System.DateTime.Equals(this.data, value)){ this.data = System.DateTime.SpecifyKind(value, System.DateTimeKind.Utc); OnPropertyChanged("Data");}}
        }
        
		[Column]
        public int Quantidade{
            get { return quantidade; }
            set { if (quantidade != value){quantidade = value;OnPropertyChanged("Quantidade");}}
        }
        
		[Column]
        public decimal ValorEstimado{
            get { return valorEstimado; }
            set { if (valorEstimado != value){valorEstimado = value;OnPropertyChanged("ValorEstimado");}}
        }
        

        /// <summary>
        /// Not mapped to a column. It raises IsSummary only when the flag actually flips.
        /// </summary>
        public bool IsSummary
        {
            get { return isSummary; }
            set { if (isSummary != value){isSummary = value;OnPropertyChanged("IsSummary");}}
        }
	}
}
