/*
 * Maps one row of ReceitaDeNotaFiscalDeServicos through LINQ to SQL, linking an IdNota to an
 * IdContaContabil, an IdUnidadeDeNegocio and an optional IdContrato, with a required Valor.
 * Setters compare before assigning and call the inherited OnPropertyChanged only when the value
 * changes. TimeStamp's setter notifies on every assignment instead.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ReceitaDeNotaFiscalDeServicos")]
    public class ReceitaDeNotaFiscalDeServicosEntity : BasicEntity
    {
        private int id;
        /// <summary>
        /// The database generates this key, and LINQ to SQL writes it back after the insert, so it
        /// is 0 on an unsaved instance.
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

        private int idContaContabil;
        [Column]
        public int IdContaContabil
        {
            get { return this.idContaContabil; }
            set
            {
                if (this.idContaContabil != value)
                {
                    this.idContaContabil = value;
                    OnPropertyChanged("IdContaContabil");
                }
            }
        }

        private int idUnidadeDeNegocio;
        [Column]
        public int IdUnidadeDeNegocio
        {
            get { return this.idUnidadeDeNegocio; }
            set
            {
                if (this.idUnidadeDeNegocio != value)
                {
                    this.idUnidadeDeNegocio = value;
                    OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }
        }

		/// <summary>
		/// This is the only optional reference: null means no contract is linked. The three int
		/// references cannot be null and default to 0 on a new instance. The lifted != makes a
		/// null-to-null assignment silent.
		/// </summary>
		private Nullable<int> idContrato;
        [Column]
        public Nullable<int> IdContrato
        {
            get { return this.idContrato; }
            set
            {
                if (this.idContrato != value)
                {
                    this.idContrato = value;
                    OnPropertyChanged("IdContrato");
                }
            }
        }

		/// <summary>
		/// Valor is non-nullable, so a new instance holds 0m. Under decimal equality, 10.5 and
		/// 10.50 count as the same, so switching between them raises nothing.
		/// </summary>
		private decimal valor;
        [Column]
        public decimal Valor
        {
            get { return this.valor; }
            set
            {
                if (this.valor != value)
                {
                    this.valor = value;
                    OnPropertyChanged("Valor");
                }
            }
        }

    }
}
