/*
 * Holds one romaneio-style record as private fields exposed through change-notifying properties:
 * identification (Matricula, Safra, product, vehicle, farm, municipality), three integer weights,
 * decimal quality measures, four sortimento counts and a reference to a RomaneioDeEntradaDTO.
 * Every setter takes the same path: compare the incoming value with the backing field, return
 * early when they are equal, otherwise store it and call the inherited OnPropertyChanged with the
 * property's name as a string. No property reads or writes any other, so no call order is required
 * and no value is derived here. All properties except PesoBruto, NumeroDoRomaneio and Id carry
 * IgnoreDataMember, so serializers that honor that attribute skip the rest.
 */
using System;

namespace Domain.dto
{
    public class RomaneioZalratiaDTO : DTOBase
    {
        #region Atributos

        /// <summary>
        /// Backing fields; within this class each is assigned only inside its own setter, so every
        /// change passes the equality check and the notification. Writing a field directly would
        /// change the value with no OnPropertyChanged call.
        /// </summary>
        private int matricula;
        private int safra;
        private string nomeDaCultura;
        private int codigoDoProduto;
        private string nomeDoProduto;
        private string placaDoVeiculo;
        private int pesoBruto;
        private int desconto;
        private int pesoLiquido;
        private DateTime data;
        private string nomeDoLocalDeArmazenagem;
        private string nomeDaVariedade;
        private string nomeDaFazenda;
        private string nomeDoMunicipio;
        private int numeroDoRomaneio;
        private int numeroDaNotaFiscalDoProdutor;
        private decimal custoDeRecepcao;
        private decimal umidade;
        private decimal pesoHectolitrico;
        private decimal germinados;
        private decimal germinacao;
        private decimal proteina;
        private decimal impurezas;
        private decimal ardidos;
        private decimal avariados;
        private int primeiroSortimento;
        private int segundoSortimento;
        private int terceiroSortimento;
        private int quartoSortimento;
        private RomaneioDeEntradaDTO romaneio;
        private int id;

        #endregion Atributos

        #region Propriedades

        /// <summary>
        /// IgnoreDataMember tells data-contract serialization (and serializers that follow the same
        /// attribute) to leave this property out, so Matricula is not carried when the object is
        /// serialized that way.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public int Matricula
        {
            get
            {
                return matricula;
            }
            set
            {
                // Setting Matricula to the value it already holds returns here, so the field is
                // untouched and no change event is raised. On a new instance the field starts at
                // 0, so assigning 0 raises nothing.
                if (this.matricula == value)
                {
                    return;
                }
                matricula = value;
                // The name is a string literal, not nameof, so renaming the property without
                // editing this text makes the notification carry a name that no longer exists.
                OnPropertyChanged("Matricula");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public int Safra
        {
            get
            {
                return safra;
            }
            set
            {
                if (this.safra == value)
                {
                    return;
                }
                safra = value;
                OnPropertyChanged("Safra");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public string NomeDaCultura
        {
            get
            {
                return nomeDaCultura;
            }
            set
            {
                // Ordinal comparison is exact and case-sensitive: changing "Soja" to "soja" counts
                // as a change and notifies. Null to null returns early, but null to an empty
                // string is treated as a change.
                if (String.Equals(this.nomeDaCultura, value, StringComparison.Ordinal))
                {
                    return;
                }
                nomeDaCultura = value;
                OnPropertyChanged("NomeDaCultura");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public int CodigoDoProduto
        {
            get
            {
                return codigoDoProduto;
            }
            set
            {
                if (this.codigoDoProduto == value)
                {
                    return;
                }
                codigoDoProduto = value;
                OnPropertyChanged("CodigoDoProduto");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public string NomeDoProduto
        {
            get
            {
                return nomeDoProduto;
            }
            set
            {
                if (String.Equals(this.nomeDoProduto, value, StringComparison.Ordinal))
                {
                    return;
                }
                nomeDoProduto = value;
                OnPropertyChanged("NomeDoProduto");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public string PlacaDoVeiculo
        {
            get
            {
                return placaDoVeiculo;
            }
            set
            {
                if (String.Equals(this.placaDoVeiculo, value, StringComparison.Ordinal))
                {
                    return;
                }
                placaDoVeiculo = value;
                OnPropertyChanged("PlacaDoVeiculo");
            }
        }

        /// <summary>
        /// PesoBruto has no IgnoreDataMember, so it is one of the three properties of this class
        /// that attribute-aware serialization keeps. No range check is made; a negative weight is
        /// stored and notified like any other value.
        /// </summary>
        public int PesoBruto
        {
            get
            {
                return pesoBruto;
            }
            set
            {
                if (this.pesoBruto == value)
                {
                    return;
                }
                pesoBruto = value;
                OnPropertyChanged("PesoBruto");
            }
        }

        /// <summary>
        /// Desconto is stored on its own; nothing in this class subtracts it from PesoBruto or
        /// updates PesoLiquido when it changes.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public int Desconto
        {
            get
            {
                return desconto;
            }
            set
            {
                if (this.desconto == value)
                {
                    return;
                }
                desconto = value;
                OnPropertyChanged("Desconto");
            }
        }

        /// <summary>
        /// PesoLiquido is never recomputed here. Changing PesoBruto or Desconto leaves it as it
        /// was, so each of the three weights has to be set explicitly to stay consistent.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public int PesoLiquido
        {
            get
            {
                return pesoLiquido;
            }
            set
            {
                if (this.pesoLiquido == value)
                {
                    return;
                }
                pesoLiquido = value;
                OnPropertyChanged("PesoLiquido");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime Data
        {
            get
            {
                return data;
            }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind. If the stored value is
                // Local and a Utc value with the same ticks is assigned, the setter returns early
                // and the stored Kind stays Local.
                if (DateTime.Equals(this.data, value))
                {
                    return;
                }
                data = value;
                OnPropertyChanged("Data");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public string NomeDoLocalDeArmazenagem
        {
            get
            {
                return nomeDoLocalDeArmazenagem;
            }
            set
            {
                // Same ordinal rule as the other string setters: a difference only in letter case
                // or trailing spaces counts as a change and raises the event.
                if (String.Equals(this.nomeDoLocalDeArmazenagem, value, StringComparison.Ordinal))
                {
                    return;
                }
                nomeDoLocalDeArmazenagem = value;
                OnPropertyChanged("NomeDoLocalDeArmazenagem");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public string NomeDaVariedade
        {
            get
            {
                return nomeDaVariedade;
            }
            set
            {
                if (String.Equals(this.nomeDaVariedade, value, StringComparison.Ordinal))
                {
                    return;
                }
                nomeDaVariedade = value;
                OnPropertyChanged("NomeDaVariedade");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public string NomeDaFazenda
        {
            get
            {
                return nomeDaFazenda;
            }
            set
            {
                if (String.Equals(this.nomeDaFazenda, value, StringComparison.Ordinal))
                {
                    return;
                }
                nomeDaFazenda = value;
                OnPropertyChanged("NomeDaFazenda");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public string NomeDoMunicipio
        {
            get
            {
                return nomeDoMunicipio;
            }
            set
            {
                if (String.Equals(this.nomeDoMunicipio, value, StringComparison.Ordinal))
                {
                    return;
                }
                nomeDoMunicipio = value;
                OnPropertyChanged("NomeDoMunicipio");
            }
        }

        /// <summary>
        /// NumeroDoRomaneio lacks IgnoreDataMember, so it travels when the object is serialized
        /// with data-contract rules, unlike most of the identifying fields around it.
        /// </summary>
        public int NumeroDoRomaneio
        {
            get
            {
                return numeroDoRomaneio;
            }
            set
            {
                if (this.numeroDoRomaneio == value)
                {
                    return;
                }
                numeroDoRomaneio = value;
                OnPropertyChanged("NumeroDoRomaneio");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public int NumeroDaNotaFiscalDoProdutor
        {
            get
            {
                return numeroDaNotaFiscalDoProdutor;
            }
            set
            {
                if (this.numeroDaNotaFiscalDoProdutor == value)
                {
                    return;
                }
                numeroDaNotaFiscalDoProdutor = value;
                OnPropertyChanged("NumeroDaNotaFiscalDoProdutor");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public decimal CustoDeRecepcao
        {
            get
            {
                return custoDeRecepcao;
            }
            set
            {
                // Decimal.Equals ignores scale. With 12.5m stored, assigning 12.50m returns early,
                // so the field keeps 12.5 and later formatting shows "12.5" rather than "12.50".
                if (Decimal.Equals(this.custoDeRecepcao, value))
                {
                    return;
                }
                custoDeRecepcao = value;
                OnPropertyChanged("CustoDeRecepcao");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public decimal Umidade
        {
            get
            {
                return umidade;
            }
            set
            {
                // Decimal quality measures such as this one have no range or unit check here. Any
                // value, including a negative one, is stored and notified when it differs
                // numerically from the current value.
                if (Decimal.Equals(this.umidade, value))
                {
                    return;
                }
                umidade = value;
                OnPropertyChanged("Umidade");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public decimal PesoHectolitrico
        {
            get
            {
                return pesoHectolitrico;
            }
            set
            {
                if (Decimal.Equals(this.pesoHectolitrico, value))
                {
                    return;
                }
                pesoHectolitrico = value;
                OnPropertyChanged("PesoHectolitrico");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public decimal Germinados
        {
            get
            {
                return germinados;
            }
            set
            {
                if (Decimal.Equals(this.germinados, value))
                {
                    return;
                }
                germinados = value;
                OnPropertyChanged("Germinados");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public decimal Germinacao
        {
            get
            {
                return germinacao;
            }
            set
            {
                if (Decimal.Equals(this.germinacao, value))
                {
                    return;
                }
                germinacao = value;
                OnPropertyChanged("Germinacao");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public decimal Proteina
        {
            get
            {
                return proteina;
            }
            set
            {
                if (Decimal.Equals(this.proteina, value))
                {
                    return;
                }
                proteina = value;
                OnPropertyChanged("Proteina");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public decimal Impurezas
        {
            get
            {
                return impurezas;
            }
            set
            {
                if (Decimal.Equals(this.impurezas, value))
                {
                    return;
                }
                impurezas = value;
                OnPropertyChanged("Impurezas");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public decimal Ardidos
        {
            get
            {
                return ardidos;
            }
            set
            {
                if (Decimal.Equals(this.ardidos, value))
                {
                    return;
                }
                ardidos = value;
                OnPropertyChanged("Ardidos");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public decimal Avariados
        {
            get
            {
                return avariados;
            }
            set
            {
                if (Decimal.Equals(this.avariados, value))
                {
                    return;
                }
                avariados = value;
                OnPropertyChanged("Avariados");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public int PrimeiroSortimento
        {
            get
            {
                return primeiroSortimento;
            }
            set
            {
                // The four sortimento counts are independent integers; no setter checks them
                // against each other or against any weight, and a new instance starts with all
                // four at 0.
                if (this.primeiroSortimento == value)
                {
                    return;
                }
                primeiroSortimento = value;
                OnPropertyChanged("PrimeiroSortimento");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public int SegundoSortimento
        {
            get
            {
                return segundoSortimento;
            }
            set
            {
                if (this.segundoSortimento == value)
                {
                    return;
                }
                segundoSortimento = value;
                OnPropertyChanged("SegundoSortimento");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public int TerceiroSortimento
        {
            get
            {
                return terceiroSortimento;
            }
            set
            {
                if (this.terceiroSortimento == value)
                {
                    return;
                }
                terceiroSortimento = value;
                OnPropertyChanged("TerceiroSortimento");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public int QuartoSortimento
        {
            get
            {
                return quartoSortimento;
            }
            set
            {
                if (this.quartoSortimento == value)
                {
                    return;
                }
                quartoSortimento = value;
                // The sortimento setters differ only in field and name, so a copy-edited setter
                // with the wrong string here would notify about the wrong property while still
                // updating the right field.
                OnPropertyChanged("QuartoSortimento");
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public RomaneioDeEntradaDTO Romaneio
        {
            get
            {
                return romaneio;
            }
            set
            {
                // ReferenceEquals compares identity, not contents. A different
                // RomaneioDeEntradaDTO instance with identical data is still stored and notified.
                // Changing members of the instance already held raises nothing here, because this
                // setter is not called. Null to null returns early.
                if (ReferenceEquals(romaneio, value))
                {
                    return;
                }
                romaneio = value;
                OnPropertyChanged("Romaneio");
            }
        }

        /// <summary>
        /// Id has no IgnoreDataMember and is serialized along with PesoBruto and NumeroDoRomaneio.
        /// Its field defaults to 0, so assigning 0 to a fresh instance raises no notification.
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                // Same early return as every other setter. Only a real change of Id reaches the
                // assignment and the OnPropertyChanged("Id") call below.
                if (this.id == value)
                {
                    return;
                }
                id = value;
                OnPropertyChanged("Id");
            }
        }

        #endregion Propriedades
    }
}
