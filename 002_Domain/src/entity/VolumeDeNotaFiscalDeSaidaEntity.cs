/*
 * Maps one row of VolumeDeNotaFiscalDeSaida through LINQ to SQL: an IdNota reference with an
 * optional count, an Especie text and optional gross and net weights, plus a generated key and a
 * version column. Every setter except TimeStamp's calls the inherited OnPropertyChanged only when
 * the value differs. The names it passes are string literals, which the compiler does not check
 * against the property names.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "VolumeDeNotaFiscalDeSaida")]
    public class VolumeDeNotaFiscalDeSaidaEntity : BasicEntity
    {
        private int id;
        /// <summary>
        /// The database assigns this key on insert, and LINQ to SQL reads it back, so an unsaved
        /// instance holds 0.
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

		private Nullable<int> quantidade;
        [Column]
        public Nullable<int> Quantidade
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

		private string especie;
        [Column]
        public string Especie
        {
            get { return this.especie; }
            set
            {
				// String != compares contents, so assigning an equal string held in a new instance
				// is silent, while changing null to an empty string notifies.
				if (this.especie != value)
                {
                    this.especie = value;
                    OnPropertyChanged("Especie");
                }
            }
        }

		private Nullable<decimal> pesoBruto;
        [Column]
        public Nullable<decimal> PesoBruto
        {
            get { return this.pesoBruto; }
            set
            {
                // This is a lifted comparison: going from 12.5 to 12.50 is silent because decimal
                // equality ignores scale, but going from 12.5 to null notifies.
                if (this.pesoBruto != value)
                {
                    this.pesoBruto = value;
                    OnPropertyChanged("PesoBruto");
                }
            }
        }

		private Nullable<decimal> pesoLiquido;
        [Column]
        public Nullable<decimal> PesoLiquido
        {
            get { return this.pesoLiquido; }
            set
            {
                if (this.pesoLiquido != value)
                {
                    this.pesoLiquido = value;
                    OnPropertyChanged("PesoLiquido");
                }
            }
        }

    }
}
