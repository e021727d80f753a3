/*
 * Defines a data object for a list of romaneios: a list of Item rows plus lookup lists (GenericoVO
 * and TalhaoVO) to pick values from. Every settable property compares the new value with its
 * backing field, returns early when they are equal, and otherwise stores the value and calls
 * OnPropertyChanged with the property's name. Item is a data contract: its numbered and lettered
 * members are written, while the display-name strings marked IgnoreDataMember are not. Item's
 * read-only text properties are computed on each read from other properties. The setters of their
 * inputs also raise change notices under the computed property's name, so anything listening
 * refreshes the computed text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Domain.vo;

namespace Domain.dto
{

    /// <summary>
    /// Holds the rows being shown (Itens) and ten lookup lists; Talhoes is the only lookup list
    /// typed as TalhaoVO rather than GenericoVO. The constructor sets nothing, so every list stays
    /// null until assigned.
    /// </summary>
    public class RomaneiosDTO : DTOBase
    {
        /// <summary>
        /// Initializes a new instance of the RomaneiosDTO class.
        /// </summary>
        public RomaneiosDTO()
        {
        }

        #region Properties

        /// <summary>
        /// Gets or sets the value of Itens.
        /// </summary>
        public List<Item> Itens
        {
            get { return itens; }
            set
            {
                // List setters compare references, not contents. Adding or removing elements in
                // the current list raises no notice. Assigning the same instance again also
                // returns here. Assigning a new list with identical elements does raise "Itens".
                if (itens == value)
                {
                    return;
                }
                itens = value;
                OnPropertyChanged("Itens");
            }
        }
        /// <summary>
        /// Starts as null. Code reading Itens before it is assigned must handle null, not an empty
        /// list.
        /// </summary>
        private List<Item> itens;

        /// <summary>
        /// Gets or sets the value of Finalidades.
        /// </summary>
        public List<GenericoVO> Finalidades
        {
            get { return finalidades; }
            set
            {
                // Same reference check as Itens: only assigning a different list instance (or null
                // after a list) notifies "Finalidades".
                if (finalidades == value)
                {
                    return;
                }
                finalidades = value;
                OnPropertyChanged("Finalidades");
            }
        }
        private List<GenericoVO> finalidades;

        /// <summary>
        /// Gets or sets the value of LocaisDeDestino.
        /// </summary>
        public List<GenericoVO> LocaisDeDestino
        {
            get { return locaisDeDestino; }
            set
            {
                // Reference comparison again; changes made inside the existing LocaisDeDestino
                // list go unnoticed by listeners.
                if (locaisDeDestino == value)
                {
                    return;
                }
                locaisDeDestino = value;
                OnPropertyChanged("LocaisDeDestino");
            }
        }
        private List<GenericoVO> locaisDeDestino;

        /// <summary>
        /// Gets or sets the value of Clientes.
        /// </summary>
        public List<GenericoVO> Clientes
        {
            get { return clientes; }
            set
            {
                // Returns early when the same list instance is assigned again, so no "Clientes"
                // notice is raised in that case.
                if (clientes == value)
                {
                    return;
                }
                clientes = value;
                OnPropertyChanged("Clientes");
            }
        }
        private List<GenericoVO> clientes;

        /// <summary>
        /// Gets or sets the value of Contratos.
        /// </summary>
        public List<GenericoVO> Contratos
        {
            get { return contratos; }
            set
            {
                // Same early return on an identical reference; a fresh list raises "Contratos"
                // even if its elements match the old ones.
                if (contratos == value)
                {
                    return;
                }
                contratos = value;
                OnPropertyChanged("Contratos");
            }
        }
        private List<GenericoVO> contratos;

        /// <summary>
        /// Gets or sets the value of Produtores.
        /// </summary>
        public List<GenericoVO> Produtores
        {
            get { return produtores; }
            set
            {
                // Reference check as in the other list setters; null to null also returns early.
                if (produtores == value)
                {
                    return;
                }
                produtores = value;
                OnPropertyChanged("Produtores");
            }
        }
        private List<GenericoVO> produtores;

        /// <summary>
        /// Gets or sets the value of TiposDeOrigem.
        /// </summary>
        public List<GenericoVO> TiposDeOrigem
        {
            get { return tiposDeOrigem; }
            set
            {
                // Reference check; reassigning the current TiposDeOrigem instance does nothing.
                if (tiposDeOrigem == value)
                {
                    return;
                }
                tiposDeOrigem = value;
                OnPropertyChanged("TiposDeOrigem");
            }
        }
        private List<GenericoVO> tiposDeOrigem;

        /// <summary>
        /// Gets or sets the value of LocaisDeOrigem.
        /// </summary>
        public List<GenericoVO> LocaisDeOrigem
        {
            get { return locaisDeOrigem; }
            set
            {
                // Reference check; only a new instance raises "LocaisDeOrigem".
                if (locaisDeOrigem == value)
                {
                    return;
                }
                locaisDeOrigem = value;
                OnPropertyChanged("LocaisDeOrigem");
            }
        }
        private List<GenericoVO> locaisDeOrigem;

        /// <summary>
        /// Gets or sets the value of Talhoes.
        /// </summary>
        public List<TalhaoVO> Talhoes
        {
            get { return talhoes; }
            set
            {
                // Same pattern for the TalhaoVO list: identical reference returns early, anything
                // else replaces the field and notifies "Talhoes".
                if (talhoes == value)
                {
                    return;
                }
                talhoes = value;
                OnPropertyChanged("Talhoes");
            }
        }
        private List<TalhaoVO> talhoes;

        /// <summary>
        /// Gets or sets the value of Culturas.
        /// </summary>
        public List<GenericoVO> Culturas
        {
            get { return culturas; }
            set
            {
                // Reference check; only a different list instance raises "Culturas".
                if (culturas == value)
                {
                    return;
                }
                culturas = value;
                OnPropertyChanged("Culturas");
            }
        }
        private List<GenericoVO> culturas;

        /// <summary>
        /// Gets or sets the value of Variedades.
        /// </summary>
        public List<GenericoVO> Variedades
        {
            get { return variedades; }
            set
            {
                // Reference check; only a different list instance raises "Variedades".
                if (variedades == value)
                {
                    return;
                }
                variedades = value;
                OnPropertyChanged("Variedades");
            }
        }
        private List<GenericoVO> variedades;

        #endregion Properties

        /// <summary>
        /// The contract Name and the member Name values below fix the element names in serialized
        /// data. Renaming a C# property leaves the data unchanged, but changing these strings
        /// breaks reading data written with the old ones. Members marked IgnoreDataMember never
        /// appear in the data, so after deserialization they keep their default null.
        /// </summary>
        [DataContract(Name = "DC138", Namespace = "")]
        public class Item : DTOBase
        {
            /// <summary>
            /// Initializes a new instance of the Item class.
            /// </summary>
            public Item()
            {
            }

            #region Properties

            /// <summary>
            /// Gets or sets the value of Id.
            /// </summary>
            [DataMember(Name = "A")]
            public int Id
            {
                // Id has no EmitDefaultValue setting, so it is always written, including when it
                // is 0.
                get { return id; }
                set
                {
                    // Plain int comparison. Setting the current value again, e.g. 0 on a new Item,
                    // raises no notice.
                    if (id == value)
                    {
                        return;
                    }
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
            private int id;

            /// <summary>
            /// Gets or sets the value of NumeroRomaneioOrigem.
            /// </summary>
            [DataMember(Name = "B", EmitDefaultValue = false)]
            public int? NumeroRomaneioOrigem
            {
                get { return numeroRomaneioOrigem; }
                set
                {
                    // Nullable comparison: null equals null, and null differs from any number,
                    // including 0. With EmitDefaultValue = false, a null value is left out of the
                    // serialized data, while 0 is written.
                    if (numeroRomaneioOrigem == value)
                    {
                        return;
                    }
                    numeroRomaneioOrigem = value;
                    OnPropertyChanged("NumeroRomaneioOrigem");
                }
            }
            private int? numeroRomaneioOrigem;

            /// <summary>
            /// Gets or sets the value of NumeroRomaneioDestino.
            /// </summary>
            [DataMember(Name = "C", EmitDefaultValue = false)]
            public int? NumeroRomaneioDestino
            {
                get { return numeroRomaneioDestino; }
                set
                {
                    // Same nullable rule: going from 0 to null counts as a change and notifies,
                    // because the two are not equal.
                    if (numeroRomaneioDestino == value)
                    {
                        return;
                    }
                    numeroRomaneioDestino = value;
                    OnPropertyChanged("NumeroRomaneioDestino");
                }
            }
            private int? numeroRomaneioDestino;

            /// <summary>
            /// Gets or sets the value of NumeroNotaFiscalOrigem.
            /// </summary>
            [DataMember(Name = "D", EmitDefaultValue = false)]
            public string NumeroNotaFiscalOrigem
            {
                get { return numeroNotaFiscalOrigem; }
                set
                {
                    // Ordinal comparison is case-sensitive and culture-independent. "nf1" to "NF1"
                    // notifies, and null to "" also notifies, since null and an empty string are
                    // not equal here.
                    if (string.Equals(numeroNotaFiscalOrigem, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    numeroNotaFiscalOrigem = value;
                    OnPropertyChanged("NumeroNotaFiscalOrigem");
                }
            }
            private string numeroNotaFiscalOrigem;

            /// <summary>
            /// Gets or sets the value of NumeroNotaFiscalDestino.
            /// </summary>
            [DataMember(Name = "E", EmitDefaultValue = false)]
            public string NumeroNotaFiscalDestino
            {
                get { return numeroNotaFiscalDestino; }
                set
                {
                    // Same ordinal rule; with EmitDefaultValue = false, a null value is omitted
                    // from the data, but an empty string is written.
                    if (string.Equals(numeroNotaFiscalDestino, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    numeroNotaFiscalDestino = value;
                    OnPropertyChanged("NumeroNotaFiscalDestino");
                }
            }
            private string numeroNotaFiscalDestino;

            /// <summary>
            /// Gets or sets the value of DataDaSaida.
            /// </summary>
            [DataMember(Name = "F")]
            public DateTime DataDaSaida
            {
                get { return dataDaSaida; }
                set
                {
                    // DateTime equality compares ticks only and ignores Kind. A value with the
                    // same clock time as the stored one returns here even if its Kind differs, so
                    // the stored Kind stays as it was.
                    if (dataDaSaida == value)
                    {
                        return;
                    }
                    // SpecifyKind relabels without converting. Setting 10:00 of Kind Local stores
                    // 10:00 of Kind Utc, not the UTC equivalent of 10:00 local time. Callers must
                    // pass a time that is already in UTC.
                    dataDaSaida = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataDaSaida");
                }
            }
            private DateTime dataDaSaida;

            /// <summary>
            /// Gets or sets the value of DataDaEntrada.
            /// </summary>
            [DataMember(Name = "G")]
            public DateTime DataDaEntrada
            {
                // Always serialized: no EmitDefaultValue setting, so DateTime.MinValue is written
                // when never set.
                get { return dataDaEntrada; }
                set
                {
                    if (dataDaEntrada == value)
                    {
                        return;
                    }
                    // Same relabel as DataDaSaida: the ticks are kept and only the Kind becomes
                    // Utc, so a local time set here is read back unchanged but marked Utc.
                    dataDaEntrada = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataDaEntrada");
                }
            }
            private DateTime dataDaEntrada;

            /// <summary>
            /// Gets or sets the value of PlacaDoVeiculo1.
            /// </summary>
            [DataMember(Name = "H", EmitDefaultValue = false)]
            public string PlacaDoVeiculo1
            {
                get { return placaDoVeiculo1; }
                set
                {
                    // Ordinal, case-sensitive comparison. Plate text is stored exactly as given,
                    // with no trimming or upper-casing.
                    if (string.Equals(placaDoVeiculo1, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    placaDoVeiculo1 = value;
                    OnPropertyChanged("PlacaDoVeiculo1");
                }
            }
            private string placaDoVeiculo1;

            /// <summary>
            /// Gets or sets the value of PesoLiquidoOrigem.
            /// </summary>
            [DataMember(Name = "I")]
            public int PesoLiquidoOrigem
            {
                get { return pesoLiquidoOrigem; }
                set
                {
                    // Integer weight with no range check: negative values and zero are stored and
                    // notified like any other.
                    if (pesoLiquidoOrigem == value)
                    {
                        return;
                    }
                    pesoLiquidoOrigem = value;
                    OnPropertyChanged("PesoLiquidoOrigem");
                }
            }
            private int pesoLiquidoOrigem;

            /// <summary>
            /// Gets or sets the value of PesoLiquidoDestino.
            /// </summary>
            [DataMember(Name = "J")]
            public int PesoLiquidoDestino
            {
                get { return pesoLiquidoDestino; }
                set
                {
                    // Same plain int comparison; nothing here ties this weight to
                    // PesoLiquidoOrigem.
                    if (pesoLiquidoDestino == value)
                    {
                        return;
                    }
                    pesoLiquidoDestino = value;
                    OnPropertyChanged("PesoLiquidoDestino");
                }
            }
            private int pesoLiquidoDestino;

            /// <summary>
            /// Gets or sets the value of PesoLiquidoFinalOrigem.
            /// </summary>
            [DataMember(Name = "K")]
            public int PesoLiquidoFinalOrigem
            {
                get { return pesoLiquidoFinalOrigem; }
                set
                {
                    // Setting a final weight does not recompute DiferencaPesosLiquidosFinais or
                    // notify it. That value has to be set separately.
                    if (pesoLiquidoFinalOrigem == value)
                    {
                        return;
                    }
                    pesoLiquidoFinalOrigem = value;
                    OnPropertyChanged("PesoLiquidoFinalOrigem");
                }
            }
            private int pesoLiquidoFinalOrigem;

            /// <summary>
            /// Gets or sets the value of PesoLiquidoFinalDestino.
            /// </summary>
            [DataMember(Name = "L")]
            public int PesoLiquidoFinalDestino
            {
                get { return pesoLiquidoFinalDestino; }
                set
                {
                    // Stored as given. Like PesoLiquidoFinalOrigem, it raises only its own notice.
                    if (pesoLiquidoFinalDestino == value)
                    {
                        return;
                    }
                    pesoLiquidoFinalDestino = value;
                    OnPropertyChanged("PesoLiquidoFinalDestino");
                }
            }
            private int pesoLiquidoFinalDestino;

            /// <summary>
            /// Gets or sets the value of DiferencaPesosLiquidosFinais.
            /// </summary>
            [DataMember(Name = "M")]
            public decimal DiferencaPesosLiquidosFinais
            {
                get { return diferencaPesosLiquidosFinais; }
                set
                {
                    // Decimal equality ignores trailing zeros: 1.0m equals 1.00m, so switching
                    // between them returns early and keeps the old scale.
                    if (diferencaPesosLiquidosFinais == value)
                    {
                        return;
                    }
                    // Nothing in this class derives the difference from PesoLiquidoFinalOrigem and
                    // PesoLiquidoFinalDestino. Whatever the caller sets is what gets stored and
                    // serialized.
                    diferencaPesosLiquidosFinais = value;
                    OnPropertyChanged("DiferencaPesosLiquidosFinais");
                }
            }
            private decimal diferencaPesosLiquidosFinais;

            /// <summary>
            /// Gets or sets the value of IdTalhao.
            /// </summary>
            [DataMember(Name = "N", EmitDefaultValue = false)]
            public int? IdTalhao
            {
                get { return idTalhao; }
                set
                {
                    // Nullable comparison; null is omitted from the data because of
                    // EmitDefaultValue = false.
                    if (idTalhao == value)
                    {
                        return;
                    }
                    idTalhao = value;
                    OnPropertyChanged("IdTalhao");
                }
            }
            private int? idTalhao;

            /// <summary>
            /// Gets or sets the value of IdFatura.
            /// </summary>
            [DataMember(Name = "O", EmitDefaultValue = false)]
            public int? IdFatura
            {
                get { return idFatura; }
                set
                {
                    // Same nullable pattern as IdTalhao: null means absent and is not written.
                    if (idFatura == value)
                    {
                        return;
                    }
                    idFatura = value;
                    OnPropertyChanged("IdFatura");
                }
            }
            private int? idFatura;

            /// <summary>
            /// Gets or sets the value of IdDeterminacaoDeUmidade.
            /// </summary>
            [DataMember(Name = "P", EmitDefaultValue = false)]
            public int? IdDeterminacaoDeUmidade
            {
                get { return idDeterminacaoDeUmidade; }
                set
                {
                    // Nullable comparison; null and 0 are distinct, and only null is left out of
                    // the data.
                    if (idDeterminacaoDeUmidade == value)
                    {
                        return;
                    }
                    idDeterminacaoDeUmidade = value;
                    OnPropertyChanged("IdDeterminacaoDeUmidade");
                }
            }
            private int? idDeterminacaoDeUmidade;

            /// <summary>
            /// Gets or sets the value of DeclarouSojaIntacta.
            /// </summary>
            [DataMember(Name = "Q")]
            public bool DeclarouSojaIntacta
            {
                get { return declarouSojaIntacta; }
                set
                {
                    // Both computed texts read DeclarouSojaIntacta, so their notices are raised
                    // before this property's own notice whenever the flag flips.
                    if (declarouSojaIntacta == value)
                    {
                        return;
                    }
                    // Raising "TextoTesteSojaIntactaPositivo" matters because that text becomes
                    // null when this flag is true. Without the notice, a bound view would keep
                    // showing "Positivo" or "Negativo".
                    declarouSojaIntacta = value;
                    OnPropertyChanged("TextoDeclarouSojaIntacta");
                    OnPropertyChanged("TextoTesteSojaIntactaPositivo");
                    OnPropertyChanged("DeclarouSojaIntacta");
                }
            }
            private bool declarouSojaIntacta;

            /// <summary>
            /// Gets or sets the value of NumeroTesteSojaIntacta.
            /// </summary>
            [DataMember(Name = "R", EmitDefaultValue = false)]
            public string NumeroTesteSojaIntacta
            {
                get { return numeroTesteSojaIntacta; }
                set
                {
                    // Ordinal comparison; null to "" counts as a change.
                    if (string.Equals(numeroTesteSojaIntacta, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    numeroTesteSojaIntacta = value;
                    OnPropertyChanged("NumeroTesteSojaIntacta");
                }
            }
            private string numeroTesteSojaIntacta;

            /// <summary>
            /// Gets or sets the value of TesteSojaIntactaPositivo.
            /// </summary>
            [DataMember(Name = "S")]
            public bool TesteSojaIntactaPositivo
            {
                get { return testeSojaIntactaPositivo; }
                set
                {
                    // Only TextoTesteSojaIntactaPositivo depends on this flag, so that is the one
                    // extra notice. TextoDeclarouSojaIntacta is unaffected.
                    if (testeSojaIntactaPositivo == value)
                    {
                        return;
                    }
                    // Changing this flag while DeclarouSojaIntacta is true still notifies, even
                    // though the text stays null in that state.
                    testeSojaIntactaPositivo = value;
                    OnPropertyChanged("TextoTesteSojaIntactaPositivo");
                    OnPropertyChanged("TesteSojaIntactaPositivo");
                }
            }
            private bool testeSojaIntactaPositivo;

            /// <summary>
            /// Gets or sets the value of Finalidade.
            /// </summary>
            [IgnoreDataMember]
            public string Finalidade
            {
                // Excluded from the contract, so it travels only in memory. Setting it does not
                // change FinalidadeKey, and setting FinalidadeKey does not fill it in.
                get { return finalidade; }
                set
                {
                    // Ordinal comparison, as with every string setter in Item.
                    if (string.Equals(finalidade, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    finalidade = value;
                    OnPropertyChanged("Finalidade");
                }
            }
            private string finalidade;

            /// <summary>
            /// Gets or sets the value of NomeDoLocalDeDestino.
            /// </summary>
            [IgnoreDataMember]
            public string NomeDoLocalDeDestino
            {
                get { return nomeDoLocalDeDestino; }
                set
                {
                    // Not serialized; filled in by whoever builds the Item, independently of
                    // NomeDoLocalDeDestinoKey.
                    if (string.Equals(nomeDoLocalDeDestino, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    nomeDoLocalDeDestino = value;
                    OnPropertyChanged("NomeDoLocalDeDestino");
                }
            }
            private string nomeDoLocalDeDestino;

            /// <summary>
            /// Gets or sets the value of NomeDoCliente.
            /// </summary>
            [IgnoreDataMember]
            public string NomeDoCliente
            {
                get { return nomeDoCliente; }
                set
                {
                    // Not serialized; independent of NomeDoClienteKey.
                    if (string.Equals(nomeDoCliente, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    nomeDoCliente = value;
                    OnPropertyChanged("NomeDoCliente");
                }
            }
            private string nomeDoCliente;

            /// <summary>
            /// Gets or sets the value of DescricaoDoContrato.
            /// </summary>
            [IgnoreDataMember]
            public string DescricaoDoContrato
            {
                get { return descricaoDoContrato; }
                set
                {
                    // Not serialized; independent of DescricaoDoContratoKey.
                    if (string.Equals(descricaoDoContrato, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    descricaoDoContrato = value;
                    OnPropertyChanged("DescricaoDoContrato");
                }
            }
            private string descricaoDoContrato;

            /// <summary>
            /// Gets or sets the value of NomeDoProdutor.
            /// </summary>
            [IgnoreDataMember]
            public string NomeDoProdutor
            {
                get { return nomeDoProdutor; }
                set
                {
                    // Not serialized; independent of NomeDoProdutorKey.
                    if (string.Equals(nomeDoProdutor, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    nomeDoProdutor = value;
                    OnPropertyChanged("NomeDoProdutor");
                }
            }
            private string nomeDoProdutor;

            /// <summary>
            /// Gets or sets the value of TipoDeOrigem.
            /// </summary>
            [IgnoreDataMember]
            public string TipoDeOrigem
            {
                get { return tipoDeOrigem; }
                set
                {
                    // TipoDeOrigem decides which branch DescricaoDoLocalDeOrigem takes, so any
                    // change must notify that computed property too.
                    if (string.Equals(tipoDeOrigem, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    tipoDeOrigem = value;
                    // The notice for the computed description comes first, then the property's own
                    // name. The same order is used by all six inputs of DescricaoDoLocalDeOrigem.
                    OnPropertyChanged("DescricaoDoLocalDeOrigem");
                    OnPropertyChanged("TipoDeOrigem");
                }
            }
            private string tipoDeOrigem;

            /// <summary>
            /// Gets or sets the value of NomeDoLocalDeOrigem.
            /// </summary>
            [IgnoreDataMember]
            public string NomeDoLocalDeOrigem
            {
                get { return nomeDoLocalDeOrigem; }
                set
                {
                    // This value is returned directly by DescricaoDoLocalDeOrigem in the "ARMAZÉM"
                    // branch, hence the extra notice below.
                    if (string.Equals(nomeDoLocalDeOrigem, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    nomeDoLocalDeOrigem = value;
                    OnPropertyChanged("DescricaoDoLocalDeOrigem");
                    OnPropertyChanged("NomeDoLocalDeOrigem");
                }
            }
            private string nomeDoLocalDeOrigem;

            /// <summary>
            /// Gets or sets the value of CodigoDoTalhao.
            /// </summary>
            [IgnoreDataMember]
            public string CodigoDoTalhao
            {
                get { return codigoDoTalhao; }
                set
                {
                    // The code is stripped out of NomeDoTalhao when the description is built, so
                    // changing it can change the description even when the name stays the same.
                    if (string.Equals(codigoDoTalhao, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    codigoDoTalhao = value;
                    OnPropertyChanged("DescricaoDoLocalDeOrigem");
                    OnPropertyChanged("CodigoDoTalhao");
                }
            }
            private string codigoDoTalhao;

            /// <summary>
            /// Gets or sets the value of NomeDoTalhao.
            /// </summary>
            [IgnoreDataMember]
            public string NomeDoTalhao
            {
                get { return nomeDoTalhao; }
                set
                {
                    // Input to the cleaned-up name part of DescricaoDoLocalDeOrigem.
                    if (string.Equals(nomeDoTalhao, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    nomeDoTalhao = value;
                    OnPropertyChanged("DescricaoDoLocalDeOrigem");
                    OnPropertyChanged("NomeDoTalhao");
                }
            }
            private string nomeDoTalhao;

            /// <summary>
            /// Gets or sets the value of NomeDaCultura.
            /// </summary>
            [IgnoreDataMember]
            public string NomeDaCultura
            {
                get { return nomeDaCultura; }
                set
                {
                    // Appended as-is (not upper-cased) after " - " in the non-"ARMAZÉM" branch of
                    // the description.
                    if (string.Equals(nomeDaCultura, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    nomeDaCultura = value;
                    OnPropertyChanged("DescricaoDoLocalDeOrigem");
                    OnPropertyChanged("NomeDaCultura");
                }
            }
            private string nomeDaCultura;

            /// <summary>
            /// Gets or sets the value of NomeDaVariedade.
            /// </summary>
            [IgnoreDataMember]
            public string NomeDaVariedade
            {
                get { return nomeDaVariedade; }
                set
                {
                    // Appended only when non-empty, so going from null to "" notifies but leaves
                    // the description text the same.
                    if (string.Equals(nomeDaVariedade, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    nomeDaVariedade = value;
                    OnPropertyChanged("DescricaoDoLocalDeOrigem");
                    OnPropertyChanged("NomeDaVariedade");
                }
            }
            private string nomeDaVariedade;

            /// <summary>
            /// Gets or sets the value of FinalidadeKey.
            /// </summary>
            [DataMember(Name = "1", EmitDefaultValue = false)]
            public int? FinalidadeKey
            {
                get { return finalidadeKey; }
                set
                {
                    // Serialized under the member name "1" and omitted when null. It is not linked
                    // in code to the Finalidade text.
                    if (finalidadeKey == value)
                    {
                        return;
                    }
                    finalidadeKey = value;
                    OnPropertyChanged("FinalidadeKey");
                }
            }
            private int? finalidadeKey;

            /// <summary>
            /// Gets or sets the value of NomeDoLocalDeDestinoKey.
            /// </summary>
            [DataMember(Name = "2", EmitDefaultValue = false)]
            public int? NomeDoLocalDeDestinoKey
            {
                get { return nomeDoLocalDeDestinoKey; }
                set
                {
                    // Nullable key; null is not written. Setting it leaves NomeDoLocalDeDestino
                    // untouched.
                    if (nomeDoLocalDeDestinoKey == value)
                    {
                        return;
                    }
                    nomeDoLocalDeDestinoKey = value;
                    OnPropertyChanged("NomeDoLocalDeDestinoKey");
                }
            }
            private int? nomeDoLocalDeDestinoKey;

            /// <summary>
            /// Gets or sets the value of NomeDoClienteKey.
            /// </summary>
            [DataMember(Name = "3", EmitDefaultValue = false)]
            public int? NomeDoClienteKey
            {
                get { return nomeDoClienteKey; }
                set
                {
                    // Nullable key, omitted when null; independent of NomeDoCliente.
                    if (nomeDoClienteKey == value)
                    {
                        return;
                    }
                    nomeDoClienteKey = value;
                    OnPropertyChanged("NomeDoClienteKey");
                }
            }
            private int? nomeDoClienteKey;

            /// <summary>
            /// Gets or sets the value of DescricaoDoContratoKey.
            /// </summary>
            [DataMember(Name = "4", EmitDefaultValue = false)]
            public int? DescricaoDoContratoKey
            {
                get { return descricaoDoContratoKey; }
                set
                {
                    // Nullable key, omitted when null; independent of DescricaoDoContrato.
                    if (descricaoDoContratoKey == value)
                    {
                        return;
                    }
                    descricaoDoContratoKey = value;
                    OnPropertyChanged("DescricaoDoContratoKey");
                }
            }
            private int? descricaoDoContratoKey;

            /// <summary>
            /// Gets or sets the value of NomeDoProdutorKey.
            /// </summary>
            [DataMember(Name = "5", EmitDefaultValue = false)]
            public int? NomeDoProdutorKey
            {
                get { return nomeDoProdutorKey; }
                set
                {
                    // Nullable key, omitted when null; independent of NomeDoProdutor.
                    if (nomeDoProdutorKey == value)
                    {
                        return;
                    }
                    nomeDoProdutorKey = value;
                    OnPropertyChanged("NomeDoProdutorKey");
                }
            }
            private int? nomeDoProdutorKey;

            /// <summary>
            /// Gets or sets the value of TipoDeOrigemKey.
            /// </summary>
            [DataMember(Name = "6", EmitDefaultValue = false)]
            public int? TipoDeOrigemKey
            {
                get { return tipoDeOrigemKey; }
                set
                {
                    // Changing this key does not notify DescricaoDoLocalDeOrigem. Only the
                    // TipoDeOrigem text feeds that description.
                    if (tipoDeOrigemKey == value)
                    {
                        return;
                    }
                    tipoDeOrigemKey = value;
                    OnPropertyChanged("TipoDeOrigemKey");
                }
            }
            private int? tipoDeOrigemKey;

            /// <summary>
            /// Gets or sets the value of NomeDoLocalDeOrigemKey.
            /// </summary>
            [DataMember(Name = "7", EmitDefaultValue = false)]
            public int? NomeDoLocalDeOrigemKey
            {
                get { return nomeDoLocalDeOrigemKey; }
                set
                {
                    // Nullable key, omitted when null. The description reads NomeDoLocalDeOrigem,
                    // not this key.
                    if (nomeDoLocalDeOrigemKey == value)
                    {
                        return;
                    }
                    nomeDoLocalDeOrigemKey = value;
                    OnPropertyChanged("NomeDoLocalDeOrigemKey");
                }
            }
            private int? nomeDoLocalDeOrigemKey;

            /// <summary>
            /// Gets or sets the value of NomeDaCulturaKey.
            /// </summary>
            [DataMember(Name = "8", EmitDefaultValue = false)]
            public int? NomeDaCulturaKey
            {
                get { return nomeDaCulturaKey; }
                set
                {
                    // Nullable key, omitted when null; the description uses NomeDaCultura instead.
                    if (nomeDaCulturaKey == value)
                    {
                        return;
                    }
                    nomeDaCulturaKey = value;
                    OnPropertyChanged("NomeDaCulturaKey");
                }
            }
            private int? nomeDaCulturaKey;

            /// <summary>
            /// Gets or sets the value of NomeDaVariedadeKey.
            /// </summary>
            [DataMember(Name = "9", EmitDefaultValue = false)]
            public int? NomeDaVariedadeKey
            {
                get { return nomeDaVariedadeKey; }
                set
                {
                    // Nullable key, omitted when null; the description uses NomeDaVariedade
                    // instead.
                    if (nomeDaVariedadeKey == value)
                    {
                        return;
                    }
                    nomeDaVariedadeKey = value;
                    OnPropertyChanged("NomeDaVariedadeKey");
                }
            }
            private int? nomeDaVariedadeKey;

            #endregion Properties

            #region Read-only Properties


            /// <summary>
            /// Descrição do local de origem. A descrição vai conter o nome do talhão e também do
            /// armazém visto que armazéns são considerados talhões do tipo especial.
            /// </summary>
            public string DescricaoDoLocalDeOrigem
            {
                // Computed on every read; nothing is cached. The locals codigoDoTalhao,
                // nomeDoTalhao and nomeDoLocalDeOrigem have the same names as backing fields and
                // hide them in this getter. Inside it, those names mean the locals, and only the
                // capitalized properties reach the stored values.
                get
                {
                    // Null or empty becomes "", otherwise trimmed and upper-cased with the current
                    // culture. Example: " t01 " becomes "T01".
                    string codigoDoTalhao = string.IsNullOrEmpty(CodigoDoTalhao) ? string.Empty : CodigoDoTalhao.Trim().ToUpper();
                    string nomeDoTalhao = string.IsNullOrEmpty(NomeDoTalhao) ? string.Empty : NomeDoTalhao.Trim().ToUpper();

                    // Only a non-empty name is cleaned; an empty name stays "" and the code alone
                    // is used below.
                    if (!string.IsNullOrEmpty(nomeDoTalhao))
                    {
                        if (!string.IsNullOrEmpty(codigoDoTalhao))
                        {
                            // Removes every occurrence of the code, not just a leading one.
                            // Example: code "T01" and name "T01 - NORTE" gives " - NORTE".
                            nomeDoTalhao = nomeDoTalhao.Replace(codigoDoTalhao, string.Empty);
                        }
                        // Removes all hyphens, including those inside the name itself. " - NORTE"
                        // becomes "  NORTE", and a name like "SANTA-MARIA" becomes "SANTAMARIA".
                        nomeDoTalhao = nomeDoTalhao.Replace("-", string.Empty);
                        // Trims the spaces left by the removals, so "  NORTE" becomes "NORTE".
                        nomeDoTalhao = nomeDoTalhao.Trim();
                    }


                    // Joins the code and the cleaned name with one space, giving "T01 NORTE". If
                    // the name ended up empty, only the code is used, and with both empty the
                    // result is "".
                    string nomeDoLocalDeOrigem = string.IsNullOrEmpty(nomeDoTalhao) ? codigoDoTalhao : string.Format("{0} {1}", codigoDoTalhao, nomeDoTalhao);

                    // Exact, case-sensitive match with the accented upper-case text "ARMAZÉM". Any
                    // other spelling, casing or null falls through to the field format below.
                    if (TipoDeOrigem == "ARMAZÉM")
                    {
                        // Returns the stored NomeDoLocalDeOrigem unchanged: not trimmed, not
                        // upper-cased, with no code, culture or variety. It may be null.
                        return NomeDoLocalDeOrigem;
                    }

                	// String concatenation treats a null NomeDaCultura as "". Example: "T01 NORTE"
                	// with culture "Soja" and no variety gives "T01 NORTE - Soja", and adding
                	// variety "X" gives "T01 NORTE - Soja - X". With an empty location and null
                	// culture the result is " - ".
                	return nomeDoLocalDeOrigem + " - " + NomeDaCultura + (string.IsNullOrEmpty(NomeDaVariedade) ? string.Empty : " - " + NomeDaVariedade);
                }
            }


            /// <summary>
            /// Sim/não dependendo do valor da propriedade DeclarouSojaIntacta.
            /// </summary>
            public string TextoDeclarouSojaIntacta
            {
                get
                {
                    // Straight mapping of the flag: true gives "Sim", false gives "Não". It is
                    // never null.
                    if (DeclarouSojaIntacta)
                    {
                        return "Sim";
                    }

                    return "Não";
                }
            }


            /// <summary>
            /// Retorna "Positivo" / "Negativo" caso a propriedade DeclarouSojaIntacta seja false.
            /// </summary>
            public string TextoTesteSojaIntactaPositivo
            {
                get
                {
                    // When the declaration flag is true the test result is hidden: null is
                    // returned, whatever TesteSojaIntactaPositivo holds.
                    if (DeclarouSojaIntacta)
                    {
                        return null;
                    }

                    // Reached only when DeclarouSojaIntacta is false. Then true gives "Positivo"
                    // and false, including a never-set flag, gives "Negativo".
                    if (TesteSojaIntactaPositivo)
                    {
                        return "Positivo";
                    }

                    return "Negativo";
                }
            }

            #endregion Read-only Properties

        }
    }
}
