/*
 * Maps one row of the ConfirmacaoDeEntrega table through LINQ to SQL: a database-generated key, a
 * version column, the IdNota reference, a delivery date and four free-text fields. Every setter
 * except TimeStamp's compares first and calls the inherited OnPropertyChanged only when the value
 * differs, so assigning the same value again stays silent.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ConfirmacaoDeEntrega")]
    public class ConfirmacaoDeEntregaEntity : BasicEntity
    {
        private int id;
        /// <summary>
        /// IsDbGenerated leaves the key to the database, and LINQ to SQL reads the generated value
        /// back after the insert, so a new instance holds 0 until its row is submitted.
        /// </summary>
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
        /// <summary>
        /// IsVersion marks this as the row version that LINQ to SQL compares on update and delete
        /// for optimistic concurrency. The setter has no equality check, since != on byte arrays
        /// would only compare references.
        /// </summary>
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

        private int idNota;
        [Column]
        public int IdNota
        {
            get { return this.idNota; }
            set
            {
                if (this.idNota != value)
                {
                    this.idNota = value;
                    OnPropertyChanged("IdNota");
                }
            }
        }

        private DateTime dataDaEntrega;
        [Column]
        public DateTime DataDaEntrega
        {
            get { return this.dataDaEntrega; }
            set
            {
                if (this.dataDaEntrega != value)
                {
                    // SpecifyKind relabels the value as UTC without shifting its clock time, so
                    // 14:00 Local is stored as 14:00 Utc. The != above compares ticks and ignores
                    // Kind, so assigning the same time with a different Kind leaves the stored
                    // value unchanged and raises nothing.
                    this.dataDaEntrega = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataDaEntrega");
                }
            }
        }

		private string numeroNFEntrada;
        [Column]
        public string NumeroNFEntrada
        {
            get { return this.numeroNFEntrada; }
            set
            {
				// String != compares contents, so an equal string in a new instance raises no
				// notification, while going from null to an empty string does.
				if (this.numeroNFEntrada != value)
                {
                    this.numeroNFEntrada = value;
                    OnPropertyChanged("NumeroNFEntrada");
                }
            }
        }

		private string numeroRomaneioEntrada;
        [Column]
        public string NumeroRomaneioEntrada
        {
            get { return this.numeroRomaneioEntrada; }
            set
            {
				if (this.numeroRomaneioEntrada != value)
                {
                    this.numeroRomaneioEntrada = value;
                    OnPropertyChanged("NumeroRomaneioEntrada");
                }
            }
        }

		private string numeroTicketEntrada;
        [Column]
        public string NumeroTicketEntrada
        {
            get { return this.numeroTicketEntrada; }
            set
            {
				if (this.numeroTicketEntrada != value)
                {
                    this.numeroTicketEntrada = value;
                    OnPropertyChanged("NumeroTicketEntrada");
                }
            }
        }

		private string observacoes;
        [Column]
        public string Observacoes
        {
            get { return this.observacoes; }
            set
            {
				if (this.observacoes != value)
                {
                    this.observacoes = value;
                    OnPropertyChanged("Observacoes");
                }
            }
        }

    }
}
