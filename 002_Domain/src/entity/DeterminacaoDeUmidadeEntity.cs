/*
 * Maps one row of the DeterminacaoDeUmidade table for LINQ to SQL, with a database-generated key,
 * a version column and nullable measurement fields. Each setter stores a value and raises the
 * base-class notification only when it differs from the current one. The exception is TimeStamp,
 * which raises on every assignment. Measurements use nullable types, so a missing reading is
 * stored as null, distinct from 0.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "DeterminacaoDeUmidade")]
    public class DeterminacaoDeUmidadeEntity : BasicEntity
    {
        int id;
        /// <summary>
        /// The database assigns Id on insert, and LINQ to SQL writes it back after SubmitChanges. A
        /// new entity keeps 0 until then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        override public int Id
        {
            get { return this.id; }
            set
            {
                if (this.id != value)
                {
                    this.id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        byte[] timeStamp;
        /// <summary>
        /// IsVersion makes LINQ to SQL use this value for optimistic concurrency. An update whose
        /// stored version no longer matches fails with a ChangeConflictException, and the value is
        /// refreshed after each submit.
        /// </summary>
        [Column(IsVersion = true)]
        override public byte[] TimeStamp
        {
            get { return this.timeStamp; }
            set
            {
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        DateTime dataEHora;
        /// <summary>
        /// An empty Column attribute maps to a column with the same name as the property.
        /// </summary>
        [Column()]
        public DateTime DataEHora
        {
            get { return this.dataEHora; }
            set
            {
                // DateTime.Equals compares ticks only. Two values for the same instant but with a
                // different Kind count as equal and raise nothing.
                if (!DateTime.Equals(this.dataEHora, value))
                {
                    this.dataEHora = value;
                    this.OnPropertyChanged("DataEHora");
                }
            }
        }

        string placaDoVeiculo;
        [Column()]
        public string PlacaDoVeiculo
        {
            get { return this.placaDoVeiculo; }
            set
            {
                if (!string.Equals(this.placaDoVeiculo, value, StringComparison.Ordinal))
                {
                    this.placaDoVeiculo = value;
                    this.OnPropertyChanged("PlacaDoVeiculo");
                }
            }
        }

        string numeroDoLote;
        [Column()]
        public string NumeroDoLote
        {
            get { return this.numeroDoLote; }
            set
            {
                if (!string.Equals(this.numeroDoLote, value, StringComparison.Ordinal))
                {
                    this.numeroDoLote = value;
                    this.OnPropertyChanged("NumeroDoLote");
                }
            }
        }

        int? numeroDaAmostra;
        [Column()]
        public int? NumeroDaAmostra
        {
            get { return this.numeroDaAmostra; }
            set
            {
                // Nullable.Equals treats two nulls as equal and null against a number as
                // different. Clearing a sample number raises, but clearing it twice does not.
                if (!Nullable.Equals(this.numeroDaAmostra, value))
                {
                    this.numeroDaAmostra = value;
                    this.OnPropertyChanged("NumeroDaAmostra");
                }
            }
        }

        string nomeDoProduto;
        [Column()]
        public string NomeDoProduto
        {
            get { return this.nomeDoProduto; }
            set
            {
                if (!string.Equals(this.nomeDoProduto, value, StringComparison.Ordinal))
                {
                    this.nomeDoProduto = value;
                    this.OnPropertyChanged("NomeDoProduto");
                }
            }
        }

        decimal? umidade;
        [Column()]
        public decimal? Umidade
        {
            get { return this.umidade; }
            set
            {
                // The same null-aware check applies to decimals, ignoring scale. Changing 12.5 to
                // 12.50 raises nothing, while 12.5 to null raises Umidade.
                if (!Nullable.Equals(this.umidade, value))
                {
                    this.umidade = value;
                    this.OnPropertyChanged("Umidade");
                }
            }
        }

        decimal? temperatura;
        [Column()]
        public decimal? Temperatura
        {
            get { return this.temperatura; }
            set
            {
                if (!Nullable.Equals(this.temperatura, value))
                {
                    this.temperatura = value;
                    this.OnPropertyChanged("Temperatura");
                }
            }
        }

        decimal? pesoHectolitrico;
        [Column()]
        public decimal? PesoHectolitrico
        {
            get { return this.pesoHectolitrico; }
            set
            {
                if (!Nullable.Equals(this.pesoHectolitrico, value))
                {
                    this.pesoHectolitrico = value;
                    this.OnPropertyChanged("PesoHectolitrico");
                }
            }
        }

        decimal? impurezas;
        [Column()]
        public decimal? Impurezas
        {
            get { return this.impurezas; }
            set
            {
                if (!Nullable.Equals(this.impurezas, value))
                {
                    this.impurezas = value;
                    this.OnPropertyChanged("Impurezas");
                }
            }
        }

        decimal? avariados;
        [Column()]
        public decimal? Avariados
        {
            get { return this.avariados; }
            set
            {
                if (!Nullable.Equals(this.avariados, value))
                {
                    this.avariados = value;
                    this.OnPropertyChanged("Avariados");
                }
            }
        }
    }
}
