/*
 * Holds a list of freight-out items for data binding and serialization, with every property
 * raising change notification through the inherited OnPropertyChanged. The outer class only wraps
 * the Itens list, and the nested Item class carries the per-record fields. Item is serialized
 * under a data contract whose members use short single-letter names. Each setter compares the new
 * value with the current one, stores it, and then notifies; setters that feed a computed property
 * also notify that computed name, so bound views re-read it. Date values are relabelled as UTC
 * when set. IdAnoAgricola and Safra are excluded from serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto
{
    /// <summary>
    /// Container whose only state is the Itens list; it carries no data contract attribute of its
    /// own, so only the nested Item type declares its serialized shape.
    /// </summary>
    public class FretesDeSaidaDTO : DTOBase
    {
        #region Propriedades
        private List<Item> itens;
        
        public List<Item> Itens
        {
            get { return this.itens; }
            set
            {
                // List inequality is a reference comparison, so adding or removing elements in the
                // existing list raises nothing here; only assigning a different list instance (or
                // null) triggers the Itens notification.
                if (itens != value)
                {
                    this.itens = value;
                    this.OnPropertyChanged("Itens");
                }
            }
        }
        #endregion

        #region Dto

        /// <summary>
        /// The Name strings in this contract and its DataMember attributes, not the C# property
        /// names, form the serialized shape, so renaming a property leaves the wire format alone
        /// while editing a Name changes it. Members marked EmitDefaultValue = false are left out of
        /// the output when they hold their type's default, which is null for the strings and
        /// nullable types used here.
        /// </summary>
        [DataContract(Name = "DC167", Namespace = "")]
        public class Item : DTOBase
        {
            #region Propriedades

            /// <summary>
            /// Backing fields for Id, DataDaSaida and DataFechamentoFrete are grouped here; the
            /// other properties keep their fields beside them, and dataFechamento is the field
            /// behind DataFechamentoFrete despite the shorter name.
            /// </summary>
            private int id;
            private DateTime dataDaSaida;
            private DateTime? dataFechamento;
            
            /// <summary>
            /// No EmitDefaultValue setting, so an Id of 0 is still written out.
            /// </summary>
            [DataMember(Name = "A")]
            public int Id
            {
                get { return this.id; }
                set
                {
                    if (id != value)
                    {
                        this.id = value;
                        this.OnPropertyChanged("Id");
                    }
                }
            }

            private int? numeroRomaneioOrigem;
            /// <summary>
            /// The default of int? is null, so only null is omitted; a value of 0 is still
            /// serialized.
            /// </summary>
            [DataMember(Name = "B", EmitDefaultValue = false)]
            public int? NumeroRomaneioOrigem
            {
                get { return this.numeroRomaneioOrigem; }
                set
                {
                    if (numeroRomaneioOrigem != value)
                    {
                        this.numeroRomaneioOrigem = value;
                        this.OnPropertyChanged("NumeroRomaneioOrigem");
                    }
                }
            }

            private string numeroNotaFiscalOrigem;
            [DataMember(Name = "C", EmitDefaultValue = false)]
            public string NumeroNotaFiscalOrigem
            {
                get { return this.numeroNotaFiscalOrigem; }
                set
                {
                    if (numeroNotaFiscalOrigem != value)
                    {
                        this.numeroNotaFiscalOrigem = value;
                        this.OnPropertyChanged("NumeroNotaFiscalOrigem");
                    }
                }
            }

            /// <summary>
            /// Always serialized, because a non-nullable DateTime has no null to omit.
            /// </summary>
            [DataMember(Name = "D")]
            public DateTime DataDaSaida
            {
                get { return this.dataDaSaida; }
                set
                {
                    // DateTime equality compares only ticks and ignores Kind, so assigning the
                    // same clock time with a Local or Unspecified kind counts as no change and
                    // leaves the stored value and its kind untouched.
                    if (dataDaSaida != value)
                    {
                        // SpecifyKind only relabels the value and does not convert it: 10:00 with
                        // Local kind is stored as 10:00 UTC, not shifted by the machine's offset.
                        this.dataDaSaida = DateTime.SpecifyKind(value, DateTimeKind.Utc); 
                        this.OnPropertyChanged("DataDaSaida");
                    }
                }
            }

            private string nomeDoProdutor;
            [DataMember(Name = "E", EmitDefaultValue = false)]
            public string NomeDoProdutor
            {
                get { return this.nomeDoProdutor; }
                set
                {
                    if (nomeDoProdutor != value)
                    {
                        this.nomeDoProdutor = value;
                        this.OnPropertyChanged("NomeDoProdutor");
                    }
                }
            }

            private string nomeDaTransportadora;
            [DataMember(Name = "F", EmitDefaultValue = false)]
            public string NomeDaTransportadora
            {
                get { return this.nomeDaTransportadora; }
                set
                {
                    if (nomeDaTransportadora != value)
                    {
                        this.nomeDaTransportadora = value;
                        this.OnPropertyChanged("NomeDaTransportadora");
                    }
                }
            }

            private string nomeDoMotorista;
            [DataMember(Name = "G", EmitDefaultValue = false)]
            public string NomeDoMotorista
            {
                get { return this.nomeDoMotorista; }
                set
                {
                    if (nomeDoMotorista != value)
                    {
                        this.nomeDoMotorista = value;
                        this.OnPropertyChanged("NomeDoMotorista");
                    }
                }
            }

            private string placaDoVeiculo1;
            [DataMember(Name = "H", EmitDefaultValue = false)]
            public string PlacaDoVeiculo1
            {
                get { return this.placaDoVeiculo1; }
                set
                {
                    if (placaDoVeiculo1 != value)
                    {
                        this.placaDoVeiculo1 = value;
                        this.OnPropertyChanged("PlacaDoVeiculo1");
                    }
                }
            }

            private string numeroDoConhecimento;
            [DataMember(Name = "I", EmitDefaultValue = false)]
            public string NumeroDoConhecimento
            {
                get { return this.numeroDoConhecimento; }
                set
                {
                    // NumeroESerieDoConhecimento is computed from this property, so its name is
                    // raised first to make bindings refresh the combined text alongside this
                    // field.
                    if (numeroDoConhecimento != value)
                    {
                        this.numeroDoConhecimento = value;
                        this.OnPropertyChanged("NumeroESerieDoConhecimento");
                        this.OnPropertyChanged("NumeroDoConhecimento");
                    }
                }
            }

            private string serieDoConhecimento;
            [DataMember(Name = "J", EmitDefaultValue = false)]
            public string SerieDoConhecimento
            {
                get { return this.serieDoConhecimento; }
                set
                {
                    // Same pattern as NumeroDoConhecimento: a change to the series also changes
                    // the combined number/series text.
                    if (serieDoConhecimento != value)
                    {
                        this.serieDoConhecimento = value;
                        this.OnPropertyChanged("NumeroESerieDoConhecimento");
                        this.OnPropertyChanged("SerieDoConhecimento");
                    }
                }
            }

            private string nomeDoItemDeEstoque;
            [DataMember(Name = "K", EmitDefaultValue = false)]
            public string NomeDoItemDeEstoque
            {
                get { return this.nomeDoItemDeEstoque; }
                set
                {
                    if (nomeDoItemDeEstoque != value)
                    {
                        this.nomeDoItemDeEstoque = value;
                        this.OnPropertyChanged("NomeDoItemDeEstoque");
                    }
                }
            }

            private string numeroDoContrato;
            [DataMember(Name = "L", EmitDefaultValue = false)]
            public string NumeroDoContrato
            {
                get { return this.numeroDoContrato; }
                set
                {
                    if (numeroDoContrato != value)
                    {
                        this.numeroDoContrato = value;
                        this.OnPropertyChanged("NumeroDoContrato");
                    }
                }
            }

            private string tipoDeOrigem;
            [DataMember(Name = "M", EmitDefaultValue = false)]
            public string TipoDeOrigem
            {
                get { return this.tipoDeOrigem; }
                set
                {
                    // The origin type chooses which branch CaptionDoLocalDeOrigem takes, so the
                    // caption is notified as well.
                    if (tipoDeOrigem != value)
                    {
                        this.tipoDeOrigem = value;
                        this.OnPropertyChanged("CaptionDoLocalDeOrigem");
                        this.OnPropertyChanged("TipoDeOrigem");
                    }
                }
            }

            private string codigoDoTalhao;
            [DataMember(Name = "N", EmitDefaultValue = false)]
            public string CodigoDoTalhao
            {
                get { return this.codigoDoTalhao; }
                set
                {
                    // Each of the origin fields from here through NomeDoLocalDeOrigem feeds
                    // CaptionDoLocalDeOrigem, which is why every one of their setters also raises
                    // that name.
                    if (codigoDoTalhao != value)
                    {
                        this.codigoDoTalhao = value;
                        this.OnPropertyChanged("CaptionDoLocalDeOrigem");
                        this.OnPropertyChanged("CodigoDoTalhao");
                    }
                }
            }

            private string nomeDaCultura;
            [DataMember(Name = "O", EmitDefaultValue = false)]
            public string NomeDaCultura
            {
                get { return this.nomeDaCultura; }
                set
                {
                    if (nomeDaCultura != value)
                    {
                        this.nomeDaCultura = value;
                        this.OnPropertyChanged("CaptionDoLocalDeOrigem");
                        this.OnPropertyChanged("NomeDaCultura");
                    }
                }
            }

            private string nomeDaVariedade;
            [DataMember(Name = "P", EmitDefaultValue = false)]
            public string NomeDaVariedade
            {
                get { return this.nomeDaVariedade; }
                set
                {
                    if (nomeDaVariedade != value)
                    {
                        this.nomeDaVariedade = value;
                        this.OnPropertyChanged("CaptionDoLocalDeOrigem");
                        this.OnPropertyChanged("NomeDaVariedade");
                    }
                }
            }

            private decimal areaDaLavoura;
            /// <summary>
            /// A non-nullable decimal with no EmitDefaultValue setting, so 0 is written like any
            /// other area.
            /// </summary>
            [DataMember(Name = "Q")]
            public decimal AreaDaLavoura
            {
                get { return this.areaDaLavoura; }
                set
                {
                    if (areaDaLavoura != value)
                    {
                        this.areaDaLavoura = value;
                        this.OnPropertyChanged("CaptionDoLocalDeOrigem");
                        this.OnPropertyChanged("AreaDaLavoura");
                    }
                }
            }

            private string unidadeDeArea;
            [DataMember(Name = "R", EmitDefaultValue = false)]
            public string UnidadeDeArea
            {
                get { return this.unidadeDeArea; }
                set
                {
                    if (unidadeDeArea != value)
                    {
                        this.unidadeDeArea = value;
                        this.OnPropertyChanged("CaptionDoLocalDeOrigem");
                        this.OnPropertyChanged("UnidadeDeArea");
                    }
                }
            }

            /// <summary>
            /// Read by CaptionDoLocalDeOrigem only when TipoDeOrigem is exactly "ARMAZÉM";
            /// otherwise the caption ignores it, though its setter still raises the caption name.
            /// </summary>
            private string nomeDoLocalDeOrigem;
            [DataMember(Name = "S", EmitDefaultValue = false)]
            public string NomeDoLocalDeOrigem
            {
                get { return this.nomeDoLocalDeOrigem; }
                set
                {
                    if (nomeDoLocalDeOrigem != value)
                    {
                        this.nomeDoLocalDeOrigem = value;
                        this.OnPropertyChanged("CaptionDoLocalDeOrigem");
                        this.OnPropertyChanged("NomeDoLocalDeOrigem");
                    }
                }
            }

            private int pesoLiquidoOrigem;
            /// <summary>
            /// The integer weights and decimal amounts from here to ValorLiquidoFrete carry no
            /// EmitDefaultValue setting, so zeros are serialized rather than omitted.
            /// </summary>
            [DataMember(Name = "T")]
            public int PesoLiquidoOrigem
            {
                get { return this.pesoLiquidoOrigem; }
                set
                {
                    if (value != this.pesoLiquidoOrigem)
                    {
                        this.pesoLiquidoOrigem = value;
                        this.OnPropertyChanged("PesoLiquidoOrigem");
                    }
                }
            }

            private int pesoLiquidoDestino;
            [DataMember(Name = "U")]
            public int PesoLiquidoDestino
            {
                get { return this.pesoLiquidoDestino; }
                set
                {
                    if (value != this.pesoLiquidoDestino)
                    {
                        this.pesoLiquidoDestino = value;
                        this.OnPropertyChanged("PesoLiquidoDestino");
                    }
                }
            }

            private string formaDeCalculoFrete;
            [DataMember(Name = "V", EmitDefaultValue = false)]
            public string FormaDeCalculoFrete
            {
                get { return this.formaDeCalculoFrete; }
                set
                {
                    if (formaDeCalculoFrete != value)
                    {
                        this.formaDeCalculoFrete = value;
                        this.OnPropertyChanged("FormaDeCalculoFrete");
                    }
                }
            }

            private int pesoBaseFrete;
            [DataMember(Name = "X")]
            public int PesoBaseFrete
            {
                get { return this.pesoBaseFrete; }
                set
                {
                    if (value != this.pesoBaseFrete)
                    {
                        this.pesoBaseFrete = value;
                        this.OnPropertyChanged("PesoBaseFrete");
                    }
                }
            }

            private decimal fretePorTonelada;
            [DataMember(Name = "Y")]
            public decimal FretePorTonelada
            {
                get { return this.fretePorTonelada; }
                set
                {
                    // The freight amounts are independent stored values: no setter in this class
                    // recalculates ValorBrutoFrete, ValorDescontoFrete or ValorLiquidoFrete from
                    // the weights and prices, and none notifies another, so callers must assign
                    // each value they need.
                    if (fretePorTonelada != value)
                    {
                        this.fretePorTonelada = value;
                        this.OnPropertyChanged("FretePorTonelada");
                    }
                }
            }

            private decimal valorBrutoFrete;
            [DataMember(Name = "Z")]
            public decimal ValorBrutoFrete
            {
                get { return this.valorBrutoFrete; }
                set
                {
                    if (valorBrutoFrete != value)
                    {
                        this.valorBrutoFrete = value;
                        this.OnPropertyChanged("ValorBrutoFrete");
                    }
                }
            }

            private int pesoBaseDescontoFrete;
            [DataMember(Name = "a")]
            public int PesoBaseDescontoFrete
            {
                get { return this.pesoBaseDescontoFrete; }
                set
                {
                    if (value != this.pesoBaseDescontoFrete)
                    {
                        this.pesoBaseDescontoFrete = value;
                        this.OnPropertyChanged("PesoBaseDescontoFrete");
                    }
                }
            }

            private decimal precoReferenciaDescontoFrete;
            [DataMember(Name = "b")]
            public decimal PrecoReferenciaDescontoFrete
            {
                get { return this.precoReferenciaDescontoFrete; }
                set
                {
                    if (precoReferenciaDescontoFrete != value)
                    {
                        this.precoReferenciaDescontoFrete = value;
                        this.OnPropertyChanged("PrecoReferenciaDescontoFrete");
                    }
                }
            }

            private decimal valorDescontoFrete;
            [DataMember(Name = "c")]
            public decimal ValorDescontoFrete
            {
                get { return this.valorDescontoFrete; }
                set
                {
                    if (valorDescontoFrete != value)
                    {
                        this.valorDescontoFrete = value;
                        this.OnPropertyChanged("ValorDescontoFrete");
                    }
                }
            }

            private decimal valorLiquidoFrete;
            [DataMember(Name = "d")]
            public decimal ValorLiquidoFrete
            {
                get { return this.valorLiquidoFrete; }
                set
                {
                    // Set directly like the other amounts; nothing here keeps it equal to the
                    // gross value minus the discount.
                    if (valorLiquidoFrete != value)
                    {
                        this.valorLiquidoFrete = value;
                        this.OnPropertyChanged("ValorLiquidoFrete");
                    }
                }
            }

            private int? idAutorizacaoDePagamentoDoFrete;
            /// <summary>
            /// Null is omitted on serialization, while any set number, including 0, is written.
            /// </summary>
            [DataMember(Name = "e", EmitDefaultValue = false)]
            public int? IdAutorizacaoDePagamentoDoFrete
            {
                get { return this.idAutorizacaoDePagamentoDoFrete; }
                set
                {
                    if (idAutorizacaoDePagamentoDoFrete != value)
                    {
                        this.idAutorizacaoDePagamentoDoFrete = value;
                        this.OnPropertyChanged("IdAutorizacaoDePagamentoDoFrete");
                    }
                }
            }

            private string nomeDoCliente;
            [DataMember(Name = "f", EmitDefaultValue = false)]
            public string NomeDoCliente
            {
                get { return this.nomeDoCliente; }
                set
                {
                    if (nomeDoCliente != value)
                    {
                        this.nomeDoCliente = value;
                        this.OnPropertyChanged("NomeDoCliente");
                    }
                }
            }

            /// <summary>
            /// Stores its value in the dataFechamento field declared at the top of the class.
            /// </summary>
            [DataMember(Name = "g", EmitDefaultValue = false)]
            public DateTime? DataFechamentoFrete
            {
                get { return this.dataFechamento; }
                set
                {
                    // Compares through the property getter, which reads the same field; as with
                    // DataDaSaida, a value differing only in Kind counts as equal and is not
                    // relabelled.
                    if (DataFechamentoFrete != value)
                    {
                        // Null stays null; a non-null value is relabelled as UTC without shifting
                        // its clock time, e.g. 2:30 Local becomes 2:30 UTC.
                        this.dataFechamento = value != null
                                              ? (DateTime?) DateTime.SpecifyKind((DateTime) value, DateTimeKind.Utc)
                                              : null;
                        this.OnPropertyChanged("DataFechamentoFrete");
                    }
                }
            }

            private int idEmpresa;
            [DataMember(Name = "h")]
            public int IdEmpresa
            {
                get { return this.idEmpresa; }
                set
                {
                    if (idEmpresa != value)
                    {
                        this.idEmpresa = value;
                        this.OnPropertyChanged("IdEmpresa");
                    }
                }
            }

            private int idTransportadora;
            [DataMember(Name = "i")]
            public int IdTransportadora
            {
                get { return this.idTransportadora; }
                set
                {
                    if (idTransportadora != value)
                    {
                        this.idTransportadora = value;
                        this.OnPropertyChanged("IdTransportadora");
                    }
                }
            }

            private bool contabilizarFreteSeHouver;
            /// <summary>
            /// A bool with no EmitDefaultValue setting, so false is serialized as well as true.
            /// </summary>
            [DataMember(Name = "j")]
            public bool ContabilizarFreteSeHouver
            {
                get { return this.contabilizarFreteSeHouver; }
                set
                {
                    if (contabilizarFreteSeHouver != value)
                    {
                        this.contabilizarFreteSeHouver = value;
                        this.OnPropertyChanged("ContabilizarFreteSeHouver");
                    }
                }
            }

            private int idAnoAgricola;
            /// <summary>
            /// Excluded from the data contract, so a deserialized Item leaves this and Safra at
            /// their defaults (0 and null) until code assigns them; they exist only on the local
            /// object.
            /// </summary>
            [IgnoreDataMember]
            public int IdAnoAgricola
            {
                get { return this.idAnoAgricola; }
                set
                {
                    if (idAnoAgricola != value)
                    {
                        this.idAnoAgricola = value;
                        this.OnPropertyChanged("IdAnoAgricola");
                    }
                }
            }

            private string safra;
            [IgnoreDataMember]
            public string Safra
            {
                get { return this.safra; }
                set
                {
                    if (safra != value)
                    {
                        this.safra = value;
                        this.OnPropertyChanged("Safra");
                    }
                }
            }

            #endregion

            #region Propriedades Calculadas

            /// <summary>
            /// Computed on every read from NumeroDoConhecimento and SerieDoConhecimento and never
            /// stored; it is refreshed in bindings because both source setters raise this name.
            /// </summary>
            public string NumeroESerieDoConhecimento
            {
                get
                {
                    string retorno = string.Empty;

                    // Null or empty number leaves the result empty, so the slash step below cannot
                    // fire.
                    if (!String.IsNullOrEmpty(this.NumeroDoConhecimento))
                        retorno = this.NumeroDoConhecimento;

                    // The slash is added only when both parts are non-empty. Examples: "123" and
                    // "1" give "123/1"; "123" and null give "123"; null and "1" give "1"; both
                    // null or empty give an empty string, never null.
                    if (!String.IsNullOrEmpty(retorno) && !String.IsNullOrEmpty(this.SerieDoConhecimento))
                        retorno = retorno + "/";

                    if (!String.IsNullOrEmpty(this.SerieDoConhecimento))
                        retorno = retorno + this.SerieDoConhecimento;

                    return retorno;

                }
            }

            /// <summary>
            /// Computed on every read from the origin fields and never stored; it is kept current
            /// in bindings because each origin setter raises this name.
            /// </summary>
            public string CaptionDoLocalDeOrigem
            {
                get
                {
                    string retorno = "";

                    // Exact ordinal string comparison: a different case, a missing accent or extra
                    // spaces send the value to the else branch.
                    if (this.TipoDeOrigem == "ARMAZÉM")
                    {
                        // Returns NomeDoLocalDeOrigem as is, so the caption is null in this branch
                        // when that name is unset.
                        retorno = this.NomeDoLocalDeOrigem;
                    }
                    else
                    {
                        // String concatenation treats null as empty, so a null CodigoDoTalhao
                        // makes the caption start with " - ", and a null NomeDaCultura leaves an
                        // empty segment between separators.
                        retorno = retorno + this.CodigoDoTalhao;
                        retorno = retorno + " - " + this.NomeDaCultura;
                        // Only the variety segment is skipped when absent, and only for null: an
                        // empty string still adds a trailing " - ".
                        retorno = retorno + (this.NomeDaVariedade == null ? "" : " - " + this.NomeDaVariedade);
                        // "#,##0.00" uses the current culture's separators and always two
                        // decimals, so 1234.5 becomes "1,234.50" under en-US and "1.234,50" under
                        // pt-BR. Example: code "T01", culture "SOJA", variety null, area 12.5,
                        // unit "ha" give "T01 - SOJA - 12.50 ha".
                        retorno = retorno + " - " + this.AreaDaLavoura.ToString("#,##0.00");
                        // A null UnidadeDeArea leaves a trailing space after the area.
                        retorno = retorno + " " + this.UnidadeDeArea;
                    }

                    return retorno;
                }
            }
            #endregion
        }
        #endregion

    }
}
