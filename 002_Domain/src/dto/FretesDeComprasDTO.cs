/*
 * Holds a list of Item records, each exposing its properties under short serialized names set by
 * the data contract attributes. Every Item setter and the outer Itens setter follow one pattern:
 * compare the incoming value with the stored one, return without change when they match, otherwise
 * store it and call OnPropertyChanged, inherited from DTOBase, with the property's name. The two
 * date setters also relabel the value as UTC before storing it. No setter derives one value from
 * another, so weights, rates, discounts and totals are stored exactly as callers provide them.
 */
namespace Domain.dto
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Only the nested Item declares a data contract here, and Itens carries no DataMember
    /// attribute.
    /// </summary>
    public class FretesDeComprasDTO : DTOBase
    {
        /// <summary>
        /// Stays null until Itens is assigned, because nothing here creates the list, so code
        /// reading Itens must handle null.
        /// </summary>
        private List<Item> itens;

        /// <summary>
        /// The contract name and the single-letter member names A to V are what appear in
        /// serialized data. Renaming a C# property leaves the serialized form unchanged, while
        /// editing a Name value changes it.
        /// </summary>
        [DataContract(Name = "DC166", Namespace = "")]
        public class Item : DTOBase
        {
            /// <summary>
            /// Backing fields start at their defaults (0, null, DateTime.MinValue) until assigned.
            /// A setter given that same default returns early, so no notification fires for it.
            /// </summary>
            private int id;
            private DateTime dataDeEntrada;
            private int numeroDoConhecimento;
            private int numeroNotaFiscal;
            private int idEmpresa;
            private string nomeDaEmpresa;
            private string nomesDosLocaisDeArmazenagem;
            private string nomeDoFornecedor;
            private int idTransportadora;
            private string nomeDaTransportadora;
            private string nomeDoMotorista;
            private string placaDoVeiculo1;
            private decimal pesoLiquido;
            private decimal valorPorTonelada;
            private decimal valorTotalBruto;
            private int pesoBaseDesconto;
            private decimal precoDesconto;
            private decimal valorDesconto;
            private decimal valorTotalLiquido;
            private string contabilizado;
            private DateTime? dataFechamento;
            private int? idAutorizacaoDePagamento;

            /// <summary>
            /// Because DataMember sits on the property, deserialization also goes through this
            /// setter, so the early return and the OnPropertyChanged call apply to incoming data as
            /// well.
            /// </summary>
            [DataMember(Name = "A")]
            public int Id
            {
                get
                {
                    return id;
                }

                set
                {
                    // The early return keeps repeated assignments of the same number from
                    // producing a notification. For example, setting Id to 5 twice calls
                    // OnPropertyChanged only once.
                    if (id == value)
                    {
                        return;
                    }

                    id = value;
                    OnPropertyChanged("Id");
                }
            }

            [DataMember(Name = "B")]
            public DateTime DataDeEntrada
            {
                get
                {
                    return dataDeEntrada;
                }

                set
                {
                    // DateTime.Equals compares ticks only and ignores Kind. An incoming value with
                    // the same clock reading but Local or Unspecified kind is therefore treated as
                    // equal, and the stored UTC-labelled value is kept.
                    if (DateTime.Equals(dataDeEntrada, value))
                    {
                        return;
                    }

                    // SpecifyKind relabels without converting. An input of 10:00 Local is stored
                    // as 10:00 UTC, not shifted by the machine's offset, so the label is only
                    // accurate if the value passed in is already expressed in UTC.
                    dataDeEntrada = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataDeEntrada");
                }
            }

            [DataMember(Name = "C")]
            public int NumeroDoConhecimento
            {
                get
                {
                    return numeroDoConhecimento;
                }

                set
                {
                    if (numeroDoConhecimento == value)
                    {
                        return;
                    }

                    numeroDoConhecimento = value;
                    OnPropertyChanged("NumeroDoConhecimento");
                }
            }

            [DataMember(Name = "D")]
            public int NumeroNotaFiscal
            {
                get
                {
                    return numeroNotaFiscal;
                }

                set
                {
                    if (numeroNotaFiscal == value)
                    {
                        return;
                    }

                    numeroNotaFiscal = value;
                    OnPropertyChanged("NumeroNotaFiscal");
                }
            }

            [DataMember(Name = "E")]
            public int IdEmpresa
            {
                get
                {
                    return idEmpresa;
                }

                set
                {
                    if (idEmpresa == value)
                    {
                        return;
                    }

                    idEmpresa = value;
                    OnPropertyChanged("IdEmpresa");
                }
            }

            [DataMember(Name = "F")]
            public string NomeDaEmpresa
            {
                get
                {
                    return nomeDaEmpresa;
                }

                set
                {
                    // Ordinal comparison is case sensitive and culture independent, so changing
                    // only letter case, such as "abc" to "ABC", counts as a change. Two nulls
                    // compare equal, but null and an empty string do not. The same rule holds for
                    // every string property below.
                    if (string.Equals(nomeDaEmpresa, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    nomeDaEmpresa = value;
                    OnPropertyChanged("NomeDaEmpresa");
                }
            }

            [DataMember(Name = "G")]
            public string NomesDosLocaisDeArmazenagem
            {
                get
                {
                    return nomesDosLocaisDeArmazenagem;
                }

                set
                {
                    if (string.Equals(nomesDosLocaisDeArmazenagem, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    nomesDosLocaisDeArmazenagem = value;
                    OnPropertyChanged("NomesDosLocaisDeArmazenagem");
                }
            }

            [DataMember(Name = "H")]
            public string NomeDoFornecedor
            {
                get
                {
                    return nomeDoFornecedor;
                }

                set
                {
                    if (string.Equals(nomeDoFornecedor, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    nomeDoFornecedor = value;
                    OnPropertyChanged("NomeDoFornecedor");
                }
            }

            [DataMember(Name = "I")]
            public int IdTransportadora
            {
                get
                {
                    return idTransportadora;
                }

                set
                {
                    if (idTransportadora == value)
                    {
                        return;
                    }

                    idTransportadora = value;
                    OnPropertyChanged("IdTransportadora");
                }
            }

            [DataMember(Name = "J")]
            public string NomeDaTransportadora
            {
                get
                {
                    return nomeDaTransportadora;
                }

                set
                {
                    if (string.Equals(nomeDaTransportadora, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    nomeDaTransportadora = value;
                    OnPropertyChanged("NomeDaTransportadora");
                }
            }

            [DataMember(Name = "K")]
            public string NomeDoMotorista
            {
                get
                {
                    return nomeDoMotorista;
                }

                set
                {
                    if (string.Equals(nomeDoMotorista, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    nomeDoMotorista = value;
                    OnPropertyChanged("NomeDoMotorista");
                }
            }

            /// <summary>
            /// EmitDefaultValue = false drops this member from serialized output while it is null,
            /// so a reader that receives no L element leaves the field null.
            /// </summary>
            [DataMember(EmitDefaultValue = false, Name = "L")]
            public string PlacaDoVeiculo1
            {
                get
                {
                    return placaDoVeiculo1;
                }

                set
                {
                    if (string.Equals(placaDoVeiculo1, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    placaDoVeiculo1 = value;
                    OnPropertyChanged("PlacaDoVeiculo1");
                }
            }

            [DataMember(Name = "M")]
            public decimal PesoLiquido
            {
                get
                {
                    return pesoLiquido;
                }

                set
                {
                    // decimal.Equals compares numeric value, not scale. Assigning 1.00 over a
                    // stored 1.0 returns early, and the stored value keeps the scale of 1.0.
                    if (decimal.Equals(pesoLiquido, value))
                    {
                        return;
                    }

                    pesoLiquido = value;
                    OnPropertyChanged("PesoLiquido");
                }
            }

            [DataMember(Name = "N")]
            public decimal ValorPorTonelada
            {
                get
                {
                    return valorPorTonelada;
                }

                set
                {
                    if (decimal.Equals(valorPorTonelada, value))
                    {
                        return;
                    }

                    valorPorTonelada = value;
                    OnPropertyChanged("ValorPorTonelada");
                }
            }

            /// <summary>
            /// Stored as given; no setter in this class derives it from PesoLiquido or
            /// ValorPorTonelada.
            /// </summary>
            [DataMember(Name = "O")]
            public decimal ValorTotalBruto
            {
                get
                {
                    return valorTotalBruto;
                }

                set
                {
                    if (decimal.Equals(valorTotalBruto, value))
                    {
                        return;
                    }

                    valorTotalBruto = value;
                    OnPropertyChanged("ValorTotalBruto");
                }
            }

            /// <summary>
            /// Unlike the other weight and money values this is an int, so the setter compares with
            /// == and cannot hold fractional amounts.
            /// </summary>
            [DataMember(Name = "P")]
            public int PesoBaseDesconto
            {
                get
                {
                    return pesoBaseDesconto;
                }

                set
                {
                    if (pesoBaseDesconto == value)
                    {
                        return;
                    }

                    pesoBaseDesconto = value;
                    OnPropertyChanged("PesoBaseDesconto");
                }
            }

            [DataMember(Name = "Q")]
            public decimal PrecoDesconto
            {
                get
                {
                    return precoDesconto;
                }

                set
                {
                    if (decimal.Equals(precoDesconto, value))
                    {
                        return;
                    }

                    precoDesconto = value;
                    OnPropertyChanged("PrecoDesconto");
                }
            }

            [DataMember(Name = "R")]
            public decimal ValorDesconto
            {
                get
                {
                    return valorDesconto;
                }

                set
                {
                    if (decimal.Equals(valorDesconto, value))
                    {
                        return;
                    }

                    valorDesconto = value;
                    OnPropertyChanged("ValorDesconto");
                }
            }

            /// <summary>
            /// Stored independently of ValorTotalBruto and ValorDesconto; no setter recalculates it
            /// when either of them changes.
            /// </summary>
            [DataMember(Name = "S")]
            public decimal ValorTotalLiquido
            {
                get
                {
                    return valorTotalLiquido;
                }

                set
                {
                    if (decimal.Equals(valorTotalLiquido, value))
                    {
                        return;
                    }

                    valorTotalLiquido = value;
                    OnPropertyChanged("ValorTotalLiquido");
                }
            }

            /// <summary>
            /// Held as free text rather than a bool, so any string, including null or empty, is
            /// accepted and compared ordinally.
            /// </summary>
            [DataMember(Name = "T")]
            public string Contabilizado
            {
                get
                {
                    return contabilizado;
                }

                set
                {
                    if (string.Equals(contabilizado, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    contabilizado = value;
                    OnPropertyChanged("Contabilizado");
                }
            }

            /// <summary>
            /// Omitted from output when null. Because the property is nullable, an absent value
            /// stays null after deserialization rather than becoming DateTime.MinValue.
            /// </summary>
            [DataMember(EmitDefaultValue = false, Name = "U")]
            public DateTime? DataFechamento
            {
                get
                {
                    return dataFechamento;
                }

                set
                {
                    // Nullable.Equals treats two nulls as equal and treats null and any date as
                    // different. When both hold values it compares ticks only, so a difference in
                    // Kind alone is ignored, as in DataDeEntrada.
                    if (Nullable.Equals(dataFechamento, value))
                    {
                        return;
                    }

                    // Null passes through untouched, while a present value is relabelled as UTC
                    // without conversion.
                    dataFechamento = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
                    OnPropertyChanged("DataFechamento");
                }
            }

            /// <summary>
            /// With EmitDefaultValue = false only null is omitted. For int? the value 0 is not the
            /// default, so it is still written.
            /// </summary>
            [DataMember(EmitDefaultValue = false, Name = "V")]
            public int? IdAutorizacaoDePagamento
            {
                get
                {
                    return idAutorizacaoDePagamento;
                }

                set
                {
                    if (Nullable.Equals(idAutorizacaoDePagamento, value))
                    {
                        return;
                    }

                    idAutorizacaoDePagamento = value;
                    OnPropertyChanged("IdAutorizacaoDePagamento");
                }
            }
        }

        /// <summary>
        /// The setter compares references, so assigning the same List instance again does nothing.
        /// Adding, removing or editing elements of the current list never calls OnPropertyChanged
        /// for Itens; only assigning a different instance does.
        /// </summary>
        public List<Item> Itens
        {
            get
            {
                return itens;
            }

            set
            {
                if (ReferenceEquals(itens, value))
                {
                    return;
                }

                itens = value;
                OnPropertyChanged("Itens");
            }
        }
    }
}
