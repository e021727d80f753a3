/*
 * Maps one row of VolumeDeConfirmacaoDeEntrega through LINQ to SQL, linking an IdConfirmacao to an
 * IdVolumeDeNota with an optional count and optional gross and net weights. Every setter except
 * TimeStamp's compares first and calls the inherited OnPropertyChanged only on a change, so
 * assigning the same value again is silent.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "VolumeDeConfirmacaoDeEntrega")]
    public class VolumeDeConfirmacaoDeEntregaEntity : BasicEntity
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
        /// <summary>
        /// This is the version column that LINQ to SQL checks on update and delete. It always
        /// notifies, since != on arrays compares references only.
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

        private int idVolumeDeNota;
        [Column]
        public int IdVolumeDeNota
        {
            get { return this.idVolumeDeNota; }
            set
            {
                if (this.idVolumeDeNota != value)
                {
                    this.idVolumeDeNota = value;
                    OnPropertyChanged("IdVolumeDeNota");
                }
            }
        }

		/// <summary>
		/// Quantidade here is Nullable&lt;int&gt;, unlike the Nullable&lt;decimal&gt; Quantidade of
		/// ItemDeConfirmacaoDeEntregaEntity, so counts are whole numbers and null means none was
		/// given.
		/// </summary>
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

		/// <summary>
		/// Gross and net weights are independent columns, and nothing here checks PesoLiquido
		/// against PesoBruto. Going from null to null is silent, while going from null to 0
		/// notifies.
		/// </summary>
		private Nullable<decimal> pesoBruto;
        [Column]
        public Nullable<decimal> PesoBruto
        {
            get { return this.pesoBruto; }
            set
            {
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
