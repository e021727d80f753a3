/*
 * Maps a LINQ to SQL table row for a price fixing under a contract. It has nullable fields for
 * price components (CBOT price, premium, exchange rate, costs) and for flat prices in reais or
 * dollars. It also holds the fixed volume, a bushel-to-sack conversion factor, a reference month
 * and year, and a due date. Nothing in this class checks Tipo against the three public constants
 * or computes a price from the components. Setters skip unchanged values and otherwise call
 * OnPropertyChanged, and every date setter stores its value with UTC Kind.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace Domain.entity
{
    [Table]
    public class FixacaoDePreco : BasicEntity
    {
        /// <summary>
        /// Display texts. Tipo is a free string, so it accepts any value, including one that
        /// matches none of these.
        /// </summary>
        public const string TIPO_COMPONENTE = "Componentes de preço (CBOT, prêmio, câmbio)";
        public const string TIPO_FLAT_US = "Preço flat em US$/sc";
        public const string TIPO_FLAT_RS = "Preço flat em R$/sc";

        int id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value)
                    return;

                id = value;
                OnPropertyChanged("Id");
            }
        }

        byte[] timeStamp;
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        int idContrato;
        [Column]
        public int IdContrato
        {
            get { return idContrato; }
            set
            {
                if (idContrato == value)
                    return;

                idContrato = value;
                OnPropertyChanged("IdContrato");
            }
        }

        string numeroDoContratoDeFixacao;
        [Column]
        public string NumeroDoContratoDeFixacao
        {
            get { return numeroDoContratoDeFixacao; }
            set
            {
                if (String.Equals(numeroDoContratoDeFixacao, value, StringComparison.Ordinal))
                    return;

                numeroDoContratoDeFixacao = value;
                OnPropertyChanged("NumeroDoContratoDeFixacao");
            }
        }

        DateTime data;
        [Column]
        public DateTime Data
        {
            get { return data; }
            set
            {
                // Only ticks are compared, so a value differing just in Kind is ignored. Any other
                // value is relabelled as UTC without shifting its clock time.
                if (DateTime.Equals(data, value))
                    return;

                data = DateTime.SpecifyKind(value,DateTimeKind.Utc);
                OnPropertyChanged("Data");
            }
        }

        string tipo;
        [Column]
        public string Tipo
        {
            get { return tipo; }
            set
            {
                if (String.Equals(tipo, value, StringComparison.Ordinal))
                    return;

                tipo = value;
                OnPropertyChanged("Tipo");
            }
        }

        int volumeFixado;
        /// <summary>
        /// Stored as an int, unlike the decimal price fields around it.
        /// </summary>
        [Column]
        public int VolumeFixado
        {
            get { return volumeFixado; }
            set
            {
                if (volumeFixado == value)
                    return;

                volumeFixado = value;
                OnPropertyChanged("VolumeFixado");
            }
        }

        decimal? precoCBOT;
        /// <summary>
        /// decimal(12,4) allows four decimal places and at most eight integer digits; Premio and
        /// Cambio use the same type.
        /// </summary>
        [Column(DbType="decimal(12,4)")]
        public decimal? PrecoCBOT
        {
            get { return precoCBOT; }
            set
            {
                // Nullable.Equals treats two nulls as equal and a null against any number as
                // different. So clearing a set price notifies, while clearing an empty one does
                // not.
                if (Nullable.Equals(precoCBOT, value))
                    return;

                precoCBOT = value;
                OnPropertyChanged("PrecoCBOT");
            }
        }

        decimal? premio;
        [Column(DbType = "decimal(12,4)")]
        public decimal? Premio
        {
            get { return premio; }
            set
            {
                if (Nullable.Equals(premio, value))
                    return;

                premio = value;
                OnPropertyChanged("Premio");
            }
        }

        decimal? custos;
        [Column]
        public decimal? Custos
        {
            get { return custos; }
            set
            {
                if (Nullable.Equals(custos, value))
                    return;

                custos = value;
                OnPropertyChanged("Custos");
            }
        }

        decimal? cambio;
        [Column(DbType="decimal(12,4)")]
        public decimal? Cambio
        {
            get { return cambio; }
            set
            {
                if (Nullable.Equals(cambio, value))
                    return;

                cambio = value;
                OnPropertyChanged("Cambio");
            }
        }

        decimal? precoFlat;
        [Column]
        public decimal? PrecoFlat
        {
            get { return precoFlat; }
            set
            {
                if (Nullable.Equals(precoFlat, value))
                    return;

                precoFlat = value;
                OnPropertyChanged("PrecoFlat");
            }
        }

        decimal? precoFlatUS;
        [Column]
        public decimal? PrecoFlatUS
        {
            get { return precoFlatUS; }
            set
            {
                if (Nullable.Equals(precoFlatUS, value))
                    return;

                precoFlatUS = value;
                OnPropertyChanged("PrecoFlatUS");
            }
        }

        decimal fatorDeConversaoBushelSaca;
        /// <summary>
        /// decimal(12,6) allows six decimal places and at most six integer digits for the factor.
        /// </summary>
        [Column(DbType="decimal(12,6)")]
        public decimal FatorDeConversaoBushelSaca
        {
            get { return fatorDeConversaoBushelSaca; }
            set
            {
                // Non-nullable, so a factor never assigned reads as 0.
                if (decimal.Equals(fatorDeConversaoBushelSaca, value))
                    return;

                fatorDeConversaoBushelSaca = value;
                OnPropertyChanged("FatorDeConversaoBushelSaca");
            }
        }

        string mesDeReferencia;
        [Column]
        public string MesDeReferencia
        {
            get { return mesDeReferencia; }
            set
            {
                // The month is a free string; no format or range is checked here, unlike the typed
                // nullable year that follows.
                if (String.Equals(mesDeReferencia, value, StringComparison.Ordinal))
                    return;

                mesDeReferencia = value;
                OnPropertyChanged("MesDeReferencia");
            }
        }

        int? anoDeReferencia;
        [Column]
        public int? AnoDeReferencia
        {
            get { return anoDeReferencia; }
            set
            {
                if (Nullable.Equals(anoDeReferencia, value))
                    return;

                anoDeReferencia = value;
                OnPropertyChanged("AnoDeReferencia");
            }
        }

        DateTime? dataDeVencimento;
        [Column]
        public DateTime? DataDeVencimento
        {
            get { return dataDeVencimento; }
            set
            {
                if (Nullable.Equals(dataDeVencimento, value))
                    return;

                // Null stays null, and a value is relabelled as UTC without shifting its clock
                // time. The equality check above runs first and compares ticks only, so a change
                // of Kind alone is not stored.
                dataDeVencimento = value.HasValue ? 
                    DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : new DateTime?();
                OnPropertyChanged("DataDeVencimento");
            }
        }
    }
}
