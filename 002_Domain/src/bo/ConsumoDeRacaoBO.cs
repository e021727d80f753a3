using System;
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// Representa o consumo de ração em um período de tempo.
    /// A quantidade calculada (por exemplo, racão) é armazenada para evitar recálculo desnecessário 
    /// </summary>
    [DataContract(Name = "DC165", Namespace = "")]
    public class ConsumoDeRacaoBO : BusinessObjectBase
    {
        /// <summary>
        /// The contract name DC165 and the DataMember names A to N set the serialized shape.
        /// Changing them, rather than the C# property names, breaks exchange with existing peers.
        /// </summary>
        private DateTime dataDeReferencia;
        private int id;
        private int idAnoAgricola;
        private int idCentroDeCusto;
        private int idItemDeEstoque;
        private int idLocalDeArmazenagem;
        private int? numeroDeAnimais;
        private decimal? consumoPorAnimal;
        private int quantidade;
        private string descricaoDoAnoAgricola;
        private string nomeDoCentroDeCusto;
        private string nomeDoItemDeEstoque;
        private string nomeDoLocalDeArmazenagem;
        private byte[] timeStamp;

        /// <summary>
        /// indica a identificação do registro.
        /// </summary>
        [DataMember(Name = "A")]
        public int Id
        {
            get { return this.id; }
            set
            {
                if (this.id == value) return;
                this.id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// registro de timestamp do bo
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "B")]
        public byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                // This setter has no equality check, so every assignment raises the change
                // notification, including the one made by Copia.
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// indica o ano no qual o consumo será computado.
        /// </summary>
        [DataMember(Name = "C")]
        public int IdAnoAgricola
        {
            get { return this.idAnoAgricola; }
            set
            {
                if (this.idAnoAgricola == value) return;
                this.idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }

        /// <summary>
        /// indica o centro de custo do período.
        /// </summary>
        [DataMember(Name = "D")]
        public int IdCentroDeCusto
        {
            get { return this.idCentroDeCusto; }
            set
            {
                if (this.idCentroDeCusto == value) return;
                this.idCentroDeCusto = value;
                OnPropertyChanged("IdCentroDeCusto");
            }
        }

        /// <summary>
        /// Indica a data de referência do consumo.
        /// </summary>
        [DataMember(Name = "E")]
        public DateTime DataDeReferencia
        {
            get { return this.dataDeReferencia; }
            set
            {
                // DateTime.Equals compares ticks only. A value that differs just in Kind returns
                // here and keeps the stored Kind.
                if (DateTime.Equals(this.dataDeReferencia, value)) return;
                // SpecifyKind relabels the value as UTC without shifting the clock, so a local
                // 08:00 is stored as 08:00 UTC.
                this.dataDeReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeReferencia");
            }
        }

        /// <summary>
        /// Indica o item de estoque relacionado ao consumo calculado
        /// </summary>
        [DataMember(Name = "F")]
        public int IdItemDeEstoque
        {
            get { return this.idItemDeEstoque; }
            set
            {
                if (this.idItemDeEstoque == value) return;
                this.idItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }

        /// <summary>
        /// indica o centro de armazenagem no qual o consumo foi calculado e/ou a ser computado.
        /// </summary>
        [DataMember(Name = "G")]
        public int IdLocalDeArmazenagem
        {
            get { return this.idLocalDeArmazenagem; }
            set
            {
                if (this.idLocalDeArmazenagem == value) return;
                this.idLocalDeArmazenagem = value;
                OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }

        /// <summary>
        /// indica o número de animais a ser utilizado no cálculo do consumo.
        /// </summary>
        [DataMember(Name = "H", EmitDefaultValue = false)]
        public int? NumeroDeAnimais
        {
            get { return this.numeroDeAnimais; }
            set
            {
                // Nullable.Equals treats two nulls as equal and null as different from zero, so
                // clearing the value still notifies.
                if (Nullable.Equals(this.numeroDeAnimais, value)) return;
                this.numeroDeAnimais = value;
                OnPropertyChanged("NumeroDeAnimais");
            }
        }

        /// <summary>
        /// indica o consumo previsto por animal referente ao centro de armazenagem.
        /// </summary>
        [DataMember(Name = "I", EmitDefaultValue = false)]
        public decimal? ConsumoPorAnimal
        {
            get { return this.consumoPorAnimal; }
            set
            {
                if (Nullable.Equals(this.consumoPorAnimal, value)) return;
                this.consumoPorAnimal = value;
                OnPropertyChanged("ConsumoPorAnimal");
            }
        }

        /// <summary>
        /// indica a quantidade de ração a ser calculada.
        /// </summary>
        [DataMember(Name = "J")]
        public int Quantidade
        {
            get { return this.quantidade; }
            set
            {
                if (this.quantidade == value) return;
                this.quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }

        #region bindings

        /// <summary>
        /// descrição do ano agrícola no qual o consumo foi calculado
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "K")]
        public string DescricaoDoAnoAgricola
        {
            get { return descricaoDoAnoAgricola; }
            set
            {
                // The comparison is ordinal, so a difference in case counts as a change; null to
                // null does not.
                if (string.Equals(descricaoDoAnoAgricola, value, StringComparison.Ordinal)) return;
                descricaoDoAnoAgricola = value;
                OnPropertyChanged("DescricaoDoAnoAgricola");
            }
        }

        /// <summary>
        /// nome do centro de custo no qual o consumo foi calculado
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "L")]
        public string NomeDoCentroDeCusto
        {
            get { return nomeDoCentroDeCusto; }
            set
            {
                if (string.Equals(nomeDoCentroDeCusto, value, StringComparison.Ordinal)) return;
                nomeDoCentroDeCusto = value;
                OnPropertyChanged("NomeDoCentroDeCusto");
            }
        }

        /// <summary>
        /// nome do item de custo no qual o consumo foi calculado
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "M")]
        public string NomeDoItemDeEstoque
        {
            get { return nomeDoItemDeEstoque; }
            set
            {
                if (string.Equals(nomeDoItemDeEstoque, value, StringComparison.Ordinal)) return;
                nomeDoItemDeEstoque = value;
                OnPropertyChanged("NomeDoItemDeEstoque");
            }
        }

        /// <summary>
        /// nome do local de custo no qual o consumo foi calculado
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "N")]
        public string NomeDoLocalDeArmazenagem
        {
            get { return nomeDoLocalDeArmazenagem; }
            set
            {
                if (string.Equals(nomeDoLocalDeArmazenagem, value, StringComparison.Ordinal)) return;
                nomeDoLocalDeArmazenagem = value;
                OnPropertyChanged("NomeDoLocalDeArmazenagem");
            }
        }

        #endregion

        /// <summary>
        /// copia os valores de uma instância para a outra instância 
        /// </summary>
        /// <param name="origem">origem dos dados</param>
        /// <param name="destino">destino da copia dos dados</param>
        public static void Copia(ConsumoDeRacaoBO origem, ConsumoDeRacaoBO destino)
        {
            // Every assignment goes through the setters, so destino raises PropertyChanged for
            // each property that changes. The TimeStamp array reference is shared, not duplicated.
            // A null origem or destino throws NullReferenceException.
            destino.ConsumoPorAnimal = origem.ConsumoPorAnimal;
            destino.DataDeReferencia = origem.DataDeReferencia;
            destino.DescricaoDoAnoAgricola = origem.DescricaoDoAnoAgricola;
            destino.Id = origem.Id;
            destino.IdAnoAgricola = origem.IdAnoAgricola;
            destino.IdCentroDeCusto = origem.IdCentroDeCusto;
            destino.IdItemDeEstoque = origem.IdItemDeEstoque;
            destino.IdLocalDeArmazenagem = origem.IdLocalDeArmazenagem;
            destino.NomeDoCentroDeCusto = origem.NomeDoCentroDeCusto;
            destino.NomeDoItemDeEstoque = origem.NomeDoItemDeEstoque;
            destino.NomeDoLocalDeArmazenagem = origem.NomeDoLocalDeArmazenagem;
            destino.NumeroDeAnimais = origem.NumeroDeAnimais;
            destino.Quantidade = origem.Quantidade;
            destino.TimeStamp = origem.TimeStamp;
        }

        /// <summary>
        /// cria uma nova instância do bo se base na instância atual.
        /// </summary>
        /// <returns>instância do objeto que representa a cópia</returns>
        public ConsumoDeRacaoBO Clona()
        {
            // The clone and this instance share the same TimeStamp array.
            ConsumoDeRacaoBO clone = new ConsumoDeRacaoBO();
            Copia(this, clone);
            return clone;
        }

        /// <summary>
        /// computa a quantidade utilizando o número de animais e o consumo por animal do consumo atual.
        /// </summary>
        public void CalculaQuantidade()
        {
            // If either input is missing, Quantidade keeps its previous value instead of being
            // reset.
            if (!NumeroDeAnimais.HasValue || !ConsumoPorAnimal.HasValue)
                return;
            
            // Math.Round on decimal rounds halves to even: 12 × 2.75 = 33.00 gives 33, and 5 × 0.5
            // = 2.5 gives 2. A product outside the int range makes the cast throw
            // OverflowException.
            Quantidade = (int)Math.Round(NumeroDeAnimais.Value * ConsumoPorAnimal.Value, 0);
        }

        /// <summary>
        /// computa o consumo por animal utilizando o número de animais e a quantidade do consumo atual.
        /// </summary>
        public void CalculaConsumoPorAnimal()
        {
            // Without an animal count, ConsumoPorAnimal is left unchanged.
            if (!NumeroDeAnimais.HasValue) return;
            // Zero animals yields zero per animal instead of a DivideByZeroException. The HasValue
            // test is already guaranteed by the line above.
            if (NumeroDeAnimais == 0 && NumeroDeAnimais.HasValue)
            {
                ConsumoPorAnimal = 0;
                return;
            }

            // Two decimal places, halves to even: 100 / 3 gives 33.33 and 1 / 8 = 0.125 gives
            // 0.12. A negative count is not rejected and gives a negative result.
            ConsumoPorAnimal = Math.Round((decimal)Quantidade / NumeroDeAnimais.Value, 2);
        }
    }
}
