/*
 * Holds one moisture determination for harvested produce: an identifier, a concurrency timestamp,
 * the date and time, and optional plate, lot, sample number, product name and measured values. It
 * is a data contract named DC122 whose members serialize under the single-letter names A to L.
 * Members marked EmitDefaultValue = false are left out while they hold their default, so a null
 * optional reading produces no element. Each setter except TimeStamp returns early on an unchanged
 * value and raises OnPropertyChanged only on a change. The static Copia pushes every value into
 * another instance through those setters, so listeners on the destination hear only about real
 * differences.
 */
using System;
using System.Runtime.Serialization;
using Domain.dto;

namespace Domain.bo
{
    /// <summary>
    /// Determinações de umidade produto colhido
    /// </summary>
    [DataContract(Name = "DC122")]
    public class DeterminacaoDeUmidadeBO : DTOBase
    {
        /// <summary>
        /// Backing field for DataEHora; after any effective assignment through the property it
        /// carries DateTimeKind.Utc.
        /// </summary>
        private DateTime dataEHora;
        private int _id;
        private byte[] _timeStamp;
        private string _placaDoVeiculo;
        private string _numeroDoLote;
        private int? _numeroDaAmostra;
        private string _nomeDoProduto;
        private decimal? _umidade;
        private decimal? _temperatura;
        private decimal? _pesoHectolitrico;
        private decimal? _impurezas;
        private decimal? _avariados;

        /// <summary>
        /// Identificador da determinação
        /// </summary>
        [DataMember(Name = "A")]
        public int Id
        {
            get { return _id; }
            set
            {
                if(_id == value)
                    return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Controlador de concorrência
        /// </summary>
        [DataMember(Name = "B", EmitDefaultValue = false)]
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                // Unlike the other setters there is no equality test, so every assignment raises
                // the TimeStamp notification, even when the same array or null is assigned again.
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// Data e hora da determinação
        /// </summary>
        [DataMember(Name = "C")]
        public DateTime DataEHora
        {
            get { return dataEHora; }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so a value with the same
                // clock reading but Local or Unspecified kind counts as unchanged and leaves the
                // stored Utc value as it is.
                if(DateTime.Equals(dataEHora, value))
                    return;
                // SpecifyKind only relabels the value as UTC and does not shift the clock: a local
                // 14:00 passed in is stored as 14:00 UTC.
                dataEHora = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataEHora");
            }
        }

        /// <summary>
        /// Placa do caminhão (opcional)
        /// </summary>
        [DataMember(Name = "D", EmitDefaultValue = false)]
        public string PlacaDoVeiculo
        {
            get { return _placaDoVeiculo; }
            set
            {
                // Ordinal comparison is case-sensitive and treats two nulls as equal, so changing
                // "abc1234" to "ABC1234" notifies, while setting null over null does not.
                if(String.Equals(_placaDoVeiculo,value,StringComparison.Ordinal))
                    return;
                _placaDoVeiculo = value;
                OnPropertyChanged("PlacaDoVeiculo");
            }
        }

        /// <summary>
        /// Número do lote (opcional)
        /// </summary>
        [DataMember(Name = "E", EmitDefaultValue = false)]
        public string NumeroDoLote
        {
            get { return _numeroDoLote; }
            set
            {
                if(String.Equals(_numeroDoLote,value,StringComparison.Ordinal))
                    return;
                _numeroDoLote = value;
                OnPropertyChanged("NumeroDoLote");
            }
        }

        /// <summary>
        /// Número da amostra (opcional)
        /// </summary>
        [DataMember(Name = "F", EmitDefaultValue = false)]
        public int? NumeroDaAmostra
        {
            get { return _numeroDaAmostra; }
            set
            {
                // Nullable.Equals treats two nulls as equal and null against any number as
                // different, so clearing a sample number from 5 to null notifies once, and a
                // second null assignment does not.
                if(Nullable.Equals(_numeroDaAmostra,value))
                    return;
                _numeroDaAmostra = value;
                OnPropertyChanged("NumeroDaAmostra");
            }
        }

        /// <summary>
        /// Nome do produto (opcional)
        /// </summary>
        [DataMember(Name = "G", EmitDefaultValue = false)]
        public string NomeDoProduto
        {
            get { return _nomeDoProduto; }
            set
            {
                if(String.Equals( _nomeDoProduto, value, StringComparison.Ordinal) )
                    return;
                _nomeDoProduto = value;
                OnPropertyChanged("NomeDoProduto");
            }
        }

        /// <summary>
        /// Umidade(%) (opcional)
        /// </summary>
        [DataMember(Name = "H", EmitDefaultValue = false)]
        public decimal? Umidade
        {
            get { return _umidade; }
            set
            {
                // Decimal equality is by numeric value, not scale: going from 13.5 to 13.50 counts
                // as unchanged, raises nothing and keeps the earlier scale.
                if(Nullable.Equals(_umidade,value))
                    return;
                _umidade = value;
                OnPropertyChanged("Umidade");
            }
        }

        /// <summary>
        /// Temperatura(C°) (opcional)
        /// </summary>
        [DataMember(Name = "I", EmitDefaultValue = false)]
        public decimal? Temperatura
        {
            get { return _temperatura; }
            set
            {
                if(Nullable.Equals(_temperatura,value))
                    return;
                _temperatura = value;
                OnPropertyChanged("Temperatura");
            }
        }

        /// <summary>
        /// Peso hectolitrico(kg/hl) (opcional)
        /// </summary>
        [DataMember(Name = "J", EmitDefaultValue = false)]
        public decimal? PesoHectolitrico
        {
            get { return _pesoHectolitrico; }
            set
            {
                if(Nullable.Equals(_pesoHectolitrico,value))
                    return;
                _pesoHectolitrico = value;
                OnPropertyChanged("PesoHectolitrico");
            }
        }

        /// <summary>
        /// Percentual de impurezas (opcional)
        /// </summary>
        [DataMember(Name = "K", EmitDefaultValue = false)]
        public decimal? Impurezas
        {
            get { return _impurezas; }
            set
            {
                if(Nullable.Equals(_impurezas,value))
                    return;
                _impurezas = value;
                OnPropertyChanged("Impurezas");
            }
        }

        /// <summary>
        /// Percentual de avariados
        /// </summary>
        [DataMember(Name = "L", EmitDefaultValue = false)]
        public decimal? Avariados
        {
            get { return _avariados; }
            set
            {
                if(Nullable.Equals(_avariados,value))
                    return;
                _avariados = value;
                OnPropertyChanged("Avariados");
            }
        }

        /// <summary>
        /// Copia os dados de uma determinação de umidade para outra
        /// </summary>
        /// <param name="origem">Origem</param>
        /// <param name="destino">Destino</param>
        public static void Copia(DeterminacaoDeUmidadeBO origem,DeterminacaoDeUmidadeBO destino)
        {
            // Both arguments must be non-null, or the first access throws NullReferenceException;
            // every value goes through a destination setter, so destino notifies only where values
            // differ, plus always once for TimeStamp.
            destino.Avariados = origem.Avariados;
            // Reads the source's private field directly; the destination's DataEHora setter still
            // marks the value as UTC.
            destino.DataEHora = origem.dataEHora;
            destino.Id = origem.Id;
            destino.Impurezas = origem.Impurezas;
            destino.NomeDoProduto = origem.NomeDoProduto;
            destino.NumeroDaAmostra = origem.NumeroDaAmostra;
            destino.NumeroDoLote = origem.NumeroDoLote;
            destino.PesoHectolitrico = origem.PesoHectolitrico;
            destino.PlacaDoVeiculo = origem.PlacaDoVeiculo;
            destino.Temperatura = origem.Temperatura;
            // The byte array is assigned by reference, so both objects then hold the same
            // timestamp array instance.
            destino.TimeStamp = origem.TimeStamp;
            destino.Umidade = origem.Umidade;
        }
    }
}
