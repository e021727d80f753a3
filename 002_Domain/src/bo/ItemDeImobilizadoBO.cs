/*
 * Holds one item record as a data-contract object: each property setter except TimeStamp's returns
 * early when the value is unchanged, and otherwise stores it and raises a change notification
 * through OnPropertyChanged, which is inherited from BusinessObjectBase. Some setters also raise
 * notifications for the computed properties Caption, Situacao and IsComponente, which have no
 * fields and are rebuilt from other properties on each read. Dates are relabeled as UTC when
 * assigned. Clona builds a new instance and hands it to Copia. Copia assigns every stored property
 * through its setter and clones the Componentes tree recursively, so a clone shares no component
 * objects with its source, though it does share the TimeStamp array.
 */
namespace Domain.bo
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// The contract name and the one- or two-letter member names below are what
    /// DataContractSerializer writes and matches on, so renaming a C# property leaves the wire
    /// format unchanged, while changing a Name string breaks exchange with any peer that still uses
    /// the old name. Members without EmitDefaultValue = false are always written, even when they
    /// hold 0, false or the default DateTime. Members marked false are left out when they hold
    /// their default, and on read they keep their default.
    /// </summary>
    [DataContract(Name = "DC159", Namespace = "")]
    public class ItemDeImobilizadoBO : BusinessObjectBase
    {
        /// <summary>
        /// Backing fields are read and written only through the properties below, so each change
        /// passes through the equality check and the notification. No setter validates ranges or
        /// formats: any int, decimal or string is stored as given.
        /// </summary>
        private DateTime dataDeAquisicao;
        private DateTime? dataDaReforma;
        /// <summary>
        /// Plain int, so a new, unsaved object has Id 0 until something assigns one.
        /// </summary>
        private int id;
        /// <summary>
        /// Kept as an array reference. Neither the setter nor Copia copies its bytes, so a source
        /// and its copy share the same array object.
        /// </summary>
        private byte[] timeStamp;
        private int idEmpresa;
        private int idCategoria;
        private string codigo;
        private string codigoDeFrota;
        private string descricao;
        private string marca;
        private string modelo;
        private string numeroDeSerie;
        private string chassi;
        private int anoDeFabricacao;
        private int idContaContabil;
        private int idUnidadeDeMedida;
        private decimal quantidade;
        private string localizacao;
        /// <summary>
        /// This and the other nullable ids distinguish "not set" (null) from 0. Nullable.Equals
        /// treats null and 0 as different, so changing one to the other always notifies.
        /// </summary>
        private int? idUnidadeDeNegocio;
        private int? idFazenda;
        private decimal valorDeAquisicao;
        private decimal valorAtual;
        private bool ativo;
        private string observacoes;
        private bool consomeCombustivel;
        private string unidadeDeTrabalho;
        private string tipoDeUso;
        private int? potencia;
        private string capacidade;
        private string cor;
        private string placa;
        private string renavam;
        private string adquirido;
        private string cpfCnpj;
        private decimal? valorDeMercado;
        private string frequenciaDeDepreciacao;
        private int? vidaUtil;
        private decimal? taxaDeValorResidual;
        private int? idContaContabilDepreciacao;
        private int? idCentroDeCustoDepreciacao;
        /// <summary>
        /// The Nome*, CaptionDa* and AbreviaturaDa* fields are separate display values. Nothing in
        /// this class ties them to the matching Id* fields, so changing IdEmpresa leaves
        /// NomeDaEmpresa as it was.
        /// </summary>
        private string nomeDaEmpresa;
        private string nomeDaCategoria;
        private string captionDaContaContabil;
        private string abreviaturaDaUnidadeMedida;
        private string nomeDaUnidadeDeNegocio;
        private string nomeDaFazenda;
        /// <summary>
        /// Nullable link to another item's id. It is stored and copied like any other value, and
        /// this class never checks it against Componentes.
        /// </summary>
        private int? idItemPrincipal;
        /// <summary>
        /// Null and an empty list mean different things: IsComponente is true only while this field
        /// is null, so an empty list gives false.
        /// </summary>
        private List<ItemDeImobilizadoBO> componentes;

        #region Propriedades

        /// <summary>
        /// Id is serialized even when it is 0, because EmitDefaultValue is not set to false.
        /// </summary>
        [DataMember(Name = "A")]
        public int Id
        {
            get
            {
                return this.id;
            }
            
            set
            {
                // This early return is the pattern each setter except TimeStamp's follows.
                // Assigning the current value again raises nothing, which keeps Copia and repeated
                // binding writes from flooding listeners.
                if (this.id == value)
                {
                    return;
                }
                
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Unlike the other setters, this one has no equality check, so every assignment raises
        /// TimeStamp, even when the same array or null is assigned again.
        /// </summary>
        [DataMember(Name = "B", EmitDefaultValue = false)]
        public byte[] TimeStamp
        {
            get
            {
                return this.timeStamp;
            }
            
            set
            {
                // The array is stored by reference, not copied. Later writes into the caller's
                // array are visible through this property.
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }


        /// <summary>
        /// Int ids such as this one are always serialized. A deserialized object whose source
        /// omitted the member keeps 0.
        /// </summary>
        [DataMember(Name = "C")]
        public int IdEmpresa
        {
            get
            {
                return this.idEmpresa;
            }
            
            set
            {
                if (this.idEmpresa == value)
                {
                    return;
                }
                
                this.idEmpresa = value;
                this.OnPropertyChanged("IdEmpresa");
            }
        }


        [DataMember(Name = "D")]
        public int IdCategoria
        {
            get
            {
                return this.idCategoria;
            }
            
            set
            {
                if (this.idCategoria == value)
                {
                    return;
                }
                
                this.idCategoria = value;
                this.OnPropertyChanged("IdCategoria");
            }
        }


        /// <summary>
        /// Codigo is the last part of Caption, wrapped in parentheses.
        /// </summary>
        [DataMember(Name = "E", EmitDefaultValue = false)]
        public string Codigo
        {
            get
            {
                return this.codigo;
            }
            
            set
            {
                // Ordinal comparison is case-sensitive and culture-free: changing "ab" to "AB"
                // counts as a change and notifies, and null equals only null.
                if (string.Equals(this.codigo, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.codigo = value;
                // Caption is raised before Codigo because the computed caption reads this field.
                // Descricao, Marca and Modelo do the same, and these four are the only properties
                // that raise Caption.
                this.OnPropertyChanged("Caption");
                this.OnPropertyChanged("Codigo");
            }
        }


        [DataMember(Name = "F", EmitDefaultValue = false)]
        public string CodigoDeFrota
        {
            get
            {
                return this.codigoDeFrota;
            }
            
            set
            {
                if (string.Equals(this.codigoDeFrota, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.codigoDeFrota = value;
                this.OnPropertyChanged("CodigoDeFrota");
            }
        }


        /// <summary>
        /// Descricao begins Caption. When it is null, Caption still builds from the remaining
        /// parts.
        /// </summary>
        [DataMember(Name = "G", EmitDefaultValue = false)]
        public string Descricao
        {
            get
            {
                return this.descricao;
            }
            
            set
            {
                if (string.Equals(this.descricao, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.descricao = value;
                this.OnPropertyChanged("Caption");
                this.OnPropertyChanged("Descricao");
            }
        }


        /// <summary>
        /// A null Marca is left out of Caption entirely, but an empty string still adds a
        /// separating space.
        /// </summary>
        [DataMember(Name = "H", EmitDefaultValue = false)]
        public string Marca
        {
            get
            {
                return this.marca;
            }
            
            set
            {
                if (string.Equals(this.marca, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.marca = value;
                this.OnPropertyChanged("Caption");
                this.OnPropertyChanged("Marca");
            }
        }


        /// <summary>
        /// Follows the same Caption rule as Marca: null is skipped, while an empty string adds a
        /// space.
        /// </summary>
        [DataMember(Name = "I", EmitDefaultValue = false)]
        public string Modelo
        {
            get
            {
                return this.modelo;
            }
            
            set
            {
                if (string.Equals(this.modelo, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.modelo = value;
                this.OnPropertyChanged("Caption");
                this.OnPropertyChanged("Modelo");
            }
        }


        [DataMember(Name = "J", EmitDefaultValue = false)]
        public string NumeroDeSerie
        {
            get
            {
                return this.numeroDeSerie;
            }
            
            set
            {
                if (string.Equals(this.numeroDeSerie, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.numeroDeSerie = value;
                this.OnPropertyChanged("NumeroDeSerie");
            }
        }


        [DataMember(Name = "K", EmitDefaultValue = false)]
        public string Chassi
        {
            get
            {
                return this.chassi;
            }
            
            set
            {
                if (string.Equals(this.chassi, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.chassi = value;
                this.OnPropertyChanged("Chassi");
            }
        }


        /// <summary>
        /// Plain int with no range check. It is always serialized, so 0 goes on the wire when no
        /// year was set.
        /// </summary>
        [DataMember(Name = "L")]
        public int AnoDeFabricacao
        {
            get
            {
                return this.anoDeFabricacao;
            }
            
            set
            {
                if (this.anoDeFabricacao == value)
                {
                    return;
                }
                
                this.anoDeFabricacao = value;
                this.OnPropertyChanged("AnoDeFabricacao");
            }
        }


        /// <summary>
        /// The getter returns the stored value, and the setter marks its Kind as Utc.
        /// DataContractSerializer assigns DataMember properties through their setters, so
        /// deserialized values are relabeled too.
        /// </summary>
        [DataMember(Name = "M")]
        public DateTime DataDeAquisicao
        {
            get
            {
                return this.dataDeAquisicao;
            }
            
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind. Assigning a Local value
                // with the same ticks as the stored Utc value therefore returns here, and the
                // stored value keeps its Utc kind.
                if (DateTime.Equals(this.dataDeAquisicao, value))
                {
                    return;
                }
                
                // SpecifyKind changes only the Kind label and does not shift the clock value. A
                // value whose ticks read noon local time is stored as noon UTC, with no time-zone
                // conversion.
                this.dataDeAquisicao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataDeAquisicao");
            }
        }


        [DataMember(Name = "N")]
        public int IdContaContabil
        {
            get
            {
                return this.idContaContabil;
            }
            
            set
            {
                if (this.idContaContabil == value)
                {
                    return;
                }
                
                this.idContaContabil = value;
                this.OnPropertyChanged("IdContaContabil");
            }
        }


        [DataMember(Name = "O")]
        public int IdUnidadeDeMedida
        {
            get
            {
                return this.idUnidadeDeMedida;
            }
            
            set
            {
                if (this.idUnidadeDeMedida == value)
                {
                    return;
                }
                
                this.idUnidadeDeMedida = value;
                this.OnPropertyChanged("IdUnidadeDeMedida");
            }
        }


        /// <summary>
        /// Decimal fields are always serialized, so 0 is written explicitly rather than omitted.
        /// </summary>
        [DataMember(Name = "P")]
        public decimal Quantidade
        {
            get
            {
                return this.quantidade;
            }
            
            set
            {
                // decimal.Equals compares numeric value, not scale. If 1.0m is stored and 1.00m is
                // assigned, this returns early and the field keeps 1.0m with its single decimal
                // place.
                if (decimal.Equals(this.quantidade, value))
                {
                    return;
                }
                
                this.quantidade = value;
                this.OnPropertyChanged("Quantidade");
            }
        }


        [DataMember(Name = "Q", EmitDefaultValue = false)]
        public string Localizacao
        {
            get
            {
                return this.localizacao;
            }
            
            set
            {
                if (string.Equals(this.localizacao, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.localizacao = value;
                this.OnPropertyChanged("Localizacao");
            }
        }


        /// <summary>
        /// Nullable int: null is omitted on serialization and stays null on read, while 0 is
        /// written as a value.
        /// </summary>
        [DataMember(Name = "R", EmitDefaultValue = false)]
        public int? IdUnidadeDeNegocio
        {
            get
            {
                return this.idUnidadeDeNegocio;
            }
            
            set
            {
                // Nullable.Equals returns true for two nulls or for two equal values. A change
                // from null to any number, or from a number to null, notifies.
                if (Nullable.Equals(this.idUnidadeDeNegocio, value))
                {
                    return;
                }
                
                this.idUnidadeDeNegocio = value;
                this.OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }


        [DataMember(Name = "S", EmitDefaultValue = false)]
        public int? IdFazenda
        {
            get
            {
                return this.idFazenda;
            }
            
            set
            {
                if (Nullable.Equals(this.idFazenda, value))
                {
                    return;
                }
                
                this.idFazenda = value;
                this.OnPropertyChanged("IdFazenda");
            }
        }


        /// <summary>
        /// Stored independently of ValorAtual and ValorDeMercado. No property here derives one from
        /// another.
        /// </summary>
        [DataMember(Name = "T")]
        public decimal ValorDeAquisicao
        {
            get
            {
                return this.valorDeAquisicao;
            }
            
            set
            {
                if (decimal.Equals(this.valorDeAquisicao, value))
                {
                    return;
                }
                
                this.valorDeAquisicao = value;
                this.OnPropertyChanged("ValorDeAquisicao");
            }
        }


        [DataMember(Name = "U")]
        public decimal ValorAtual
        {
            get
            {
                return this.valorAtual;
            }
            
            set
            {
                if (decimal.Equals(this.valorAtual, value))
                {
                    return;
                }
                
                this.valorAtual = value;
                this.OnPropertyChanged("ValorAtual");
            }
        }


        /// <summary>
        /// Situacao is computed from this flag and has no field, so it must be raised here for
        /// anything bound to it to refresh.
        /// </summary>
        [DataMember(Name = "V")]
        public bool Ativo
        {
            get
            {
                return this.ativo;
            }
            
            set
            {
                if (this.ativo == value)
                {
                    return;
                }
                
                this.ativo = value;
                // Situacao is raised first, then Ativo. Both are raised only when the flag
                // actually flips.
                this.OnPropertyChanged("Situacao");
                this.OnPropertyChanged("Ativo");
            }
        }


        [DataMember(Name = "W", EmitDefaultValue = false)]
        public string Observacoes
        {
            get
            {
                return this.observacoes;
            }
            
            set
            {
                if (string.Equals(this.observacoes, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.observacoes = value;
                this.OnPropertyChanged("Observacoes");
            }
        }


        [DataMember(Name = "X")]
        public bool ConsomeCombustivel
        {
            get
            {
                return this.consomeCombustivel;
            }
            
            set
            {
                if (this.consomeCombustivel == value)
                {
                    return;
                }
                
                this.consomeCombustivel = value;
                this.OnPropertyChanged("ConsomeCombustivel");
            }
        }


        [DataMember(Name = "Y", EmitDefaultValue = false)]
        public string UnidadeDeTrabalho
        {
            get
            {
                return this.unidadeDeTrabalho;
            }
            
            set
            {
                if (string.Equals(this.unidadeDeTrabalho, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.unidadeDeTrabalho = value;
                this.OnPropertyChanged("UnidadeDeTrabalho");
            }
        }


        [DataMember(Name = "Z", EmitDefaultValue = false)]
        public string TipoDeUso
        {
            get
            {
                return this.tipoDeUso;
            }
            
            set
            {
                if (string.Equals(this.tipoDeUso, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.tipoDeUso = value;
                this.OnPropertyChanged("TipoDeUso");
            }
        }


        [DataMember(Name = "a", EmitDefaultValue = false)]
        public int? Potencia
        {
            get
            {
                return this.potencia;
            }
            
            set
            {
                if (Nullable.Equals(this.potencia, value))
                {
                    return;
                }
                
                this.potencia = value;
                this.OnPropertyChanged("Potencia");
            }
        }


        [DataMember(Name = "b", EmitDefaultValue = false)]
        public string Capacidade
        {
            get
            {
                return this.capacidade;
            }
            
            set
            {
                if (string.Equals(this.capacidade, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.capacidade = value;
                this.OnPropertyChanged("Capacidade");
            }
        }


        [DataMember(Name = "c", EmitDefaultValue = false)]
        public string Cor
        {
            get
            {
                return this.cor;
            }
            
            set
            {
                if (string.Equals(this.cor, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.cor = value;
                this.OnPropertyChanged("Cor");
            }
        }
        
        
        [DataMember(Name = "d", EmitDefaultValue = false)]
        public string Placa
        {
            get
            {
                return this.placa;
            }
            
            set
            {
                if (string.Equals(this.placa, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.placa = value;
                this.OnPropertyChanged("Placa");
            }
        }
        
        
        [DataMember(Name = "e", EmitDefaultValue = false)]
        public string Renavam
        {
            get
            {
                return this.renavam;
            }
            
            set
            {
                if (string.Equals(this.renavam, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.renavam = value;
                this.OnPropertyChanged("Renavam");
            }
        }


        [DataMember(Name = "f", EmitDefaultValue = false)]
        public string Adquirido
        {
            get
            {
                return this.adquirido;
            }
            
            set
            {
                if (string.Equals(this.adquirido, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.adquirido = value;
                this.OnPropertyChanged("Adquirido");
            }
        }
        
        
        [DataMember(Name = "g", EmitDefaultValue = false)]
        public string CpfCnpj
        {
            get
            {
                return this.cpfCnpj;
            }
            
            set
            {
                if (string.Equals(this.cpfCnpj, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.cpfCnpj = value;
                this.OnPropertyChanged("CpfCnpj");
            }
        }
        
        
        /// <summary>
        /// Nullable decimal: the equality check uses Nullable.Equals, so null versus 0m counts as a
        /// change, and 1.0m versus 1.00m does not.
        /// </summary>
        [DataMember(Name = "h", EmitDefaultValue = false)]
        public decimal? ValorDeMercado
        {
            get
            {
                return this.valorDeMercado;
            }
            
            set
            {
                if (Nullable.Equals(this.valorDeMercado, value))
                {
                    return;
                }
                
                this.valorDeMercado = value;
                this.OnPropertyChanged("ValorDeMercado");
            }
        }


        [DataMember(Name = "i", EmitDefaultValue = false)]
        public string FrequenciaDeDepreciacao
        {
            get
            {
                return this.frequenciaDeDepreciacao;
            }
            
            set
            {
                if (string.Equals(this.frequenciaDeDepreciacao, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.frequenciaDeDepreciacao = value;
                this.OnPropertyChanged("FrequenciaDeDepreciacao");
            }
        }


        [DataMember(Name = "j", EmitDefaultValue = false)]
        public int? VidaUtil
        {
            get
            {
                return this.vidaUtil;
            }
            
            set
            {
                if (Nullable.Equals(this.vidaUtil, value))
                {
                    return;
                }
                
                this.vidaUtil = value;
                this.OnPropertyChanged("VidaUtil");
            }
        }


        [DataMember(Name = "k", EmitDefaultValue = false)]
        public decimal? TaxaDeValorResidual
        {
            get
            {
                return this.taxaDeValorResidual;
            }
            
            set
            {
                if (Nullable.Equals(this.taxaDeValorResidual, value))
                {
                    return;
                }
                
                this.taxaDeValorResidual = value;
                this.OnPropertyChanged("TaxaDeValorResidual");
            }
        }


        [DataMember(Name = "l", EmitDefaultValue = false)]
        public int? IdContaContabilDepreciacao
        {
            get
            {
                return this.idContaContabilDepreciacao;
            }
            
            set
            {
                if (Nullable.Equals(this.idContaContabilDepreciacao, value))
                {
                    return;
                }
                
                this.idContaContabilDepreciacao = value;
                this.OnPropertyChanged("IdContaContabilDepreciacao");
            }
        }


        [DataMember(Name = "m", EmitDefaultValue = false)]
        public int? IdCentroDeCustoDepreciacao
        {
            get
            {
                return this.idCentroDeCustoDepreciacao;
            }
            
            set
            {
                if (Nullable.Equals(this.idCentroDeCustoDepreciacao, value))
                {
                    return;
                }
                
                this.idCentroDeCustoDepreciacao = value;
                this.OnPropertyChanged("IdCentroDeCustoDepreciacao");
            }
        }


        /// <summary>
        /// NomeDaEmpresa through NomeDaFazenda follow the same ordinal string rule as the other
        /// text properties, and each raises only its own name.
        /// </summary>
        [DataMember(Name = "n", EmitDefaultValue = false)]
        public string NomeDaEmpresa
        {
            get
            {
                return this.nomeDaEmpresa;
            }
            
            set
            {
                if (string.Equals(this.nomeDaEmpresa , value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.nomeDaEmpresa  = value;
                this.OnPropertyChanged("NomeDaEmpresa");
            }
        }


        [DataMember(Name = "o", EmitDefaultValue = false)]
        public string NomeDaCategoria
        {
            get
            {
                return this.nomeDaCategoria;
            }
            
            set
            {
                if (string.Equals(this.nomeDaCategoria, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.nomeDaCategoria = value;
                this.OnPropertyChanged("NomeDaCategoria");
            }
        }


        [DataMember(Name = "p", EmitDefaultValue = false)]
        public string CaptionDaContaContabil
        {
            get
            {
                return this.captionDaContaContabil;
            }
            
            set
            {
                if (string.Equals(this.captionDaContaContabil, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.captionDaContaContabil = value;
                this.OnPropertyChanged("CaptionDaContaContabil");
            }
        }


        [DataMember(Name = "q", EmitDefaultValue = false)]
        public string AbreviaturaDaUnidadeDeMedida
        {
            get
            {
                return this.abreviaturaDaUnidadeMedida;
            }
            
            set
            {
                if (string.Equals(this.abreviaturaDaUnidadeMedida, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.abreviaturaDaUnidadeMedida = value;
                this.OnPropertyChanged("AbreviaturaDaUnidadeDeMedida");
            }
        }


        [DataMember(Name = "r", EmitDefaultValue = false)]
        public string NomeDaUnidadeDeNegocio
        {
            get
            {
                return this.nomeDaUnidadeDeNegocio;
            }
            
            set
            {
                if (string.Equals(this.nomeDaUnidadeDeNegocio, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.nomeDaUnidadeDeNegocio = value;
                this.OnPropertyChanged("NomeDaUnidadeDeNegocio");
            }
        }


        [DataMember(Name = "s", EmitDefaultValue = false)]
        public string NomeDaFazenda
        {
            get
            {
                return this.nomeDaFazenda;
            }
            
            set
            {
                if (string.Equals(this.nomeDaFazenda, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                this.nomeDaFazenda = value;
                this.OnPropertyChanged("NomeDaFazenda");
            }
        }


        /// <summary>
        /// Copia copies this value as a plain number, apart from the component list it builds
        /// separately.
        /// </summary>
        [DataMember(Name = "t", EmitDefaultValue = false)]
        public int? IdItemPrincipal
        {
            get
            {
                return this.idItemPrincipal;
            }
            
            set
            {
                if (Nullable.Equals(this.idItemPrincipal, value))
                {
                    return;
                }
                
                this.idItemPrincipal = value;
                this.OnPropertyChanged("IdItemPrincipal");
            }
        }

        /// <summary>
        /// Nullable date: null is stored as null. Any other value gets the same UTC relabel as
        /// DataDeAquisicao.
        /// </summary>
        [DataMember(Name = "u", EmitDefaultValue = false)]
        public DateTime? DataDaReforma
        {
            get
            {
                return this.dataDaReforma;
            }
            
            set
            {
                if (Nullable.Equals(this.dataDaReforma, value))
                {
                    return;
                }
                
                // The null branch is needed because SpecifyKind takes a non-nullable DateTime. As
                // in DataDeAquisicao, the comparison above ignores Kind, so a value with equal
                // ticks and a different Kind is not relabeled.
                this.dataDaReforma = value == null ? (DateTime?)null : DateTime.SpecifyKind(value.Value, System.DateTimeKind.Utc);
                this.OnPropertyChanged("DataDaReforma");
            }
        }

        /// <summary>
        /// Holds child items of this same type, and each child can hold its own list, forming a
        /// tree. Only assigning a new list notifies: Add or Remove on the existing list goes
        /// through List and raises nothing here.
        /// </summary>
        [DataMember(Name = "v", EmitDefaultValue = false)]
        public List<ItemDeImobilizadoBO> Componentes
        {
            get
            {
                return this.componentes;
            }
            
            set
            {
                // Reference comparison: a different list with identical items still counts as a
                // change, while the same list object assigned again returns early.
                if (this.componentes == value)
                {
                    return;
                }
                
                this.componentes = value;
                // IsComponente depends only on whether this list is null, so it is raised with
                // every replacement.
                this.OnPropertyChanged("IsComponente");
                this.OnPropertyChanged("Componentes");
            }
        }

        /// <summary>
        /// Computed on each read and not serialized, since it has no DataMember. The four setters
        /// that feed it raise Caption.
        /// </summary>
        public string Caption
        {
            get 
            { 
                // Worked example: Descricao "Pump", Marca "A", Modelo null and Codigo "7" give
                // "Pump A (7)". If Descricao is null, the result starts with the space before
                // Marca, as in " A (7)".
                string caption = this.Descricao;
                // Only null parts are skipped here, so an empty Marca still adds a lone space.
                if (this.Marca != null)
                    caption += " " + this.Marca;
                if (this.Modelo != null)
                    caption += " " + this.Modelo;
                // Codigo is appended without a null check. A null Codigo gives an empty pair of
                // parentheses, " ()", because string concatenation treats null as empty.
                caption += " (" + this.Codigo + ")";
                return caption;
            }
        }

        /// <summary>
        /// Text form of Ativo: false gives "Inativo" and true gives "Ativo". Not serialized.
        /// </summary>
        public string Situacao
        {
            get
            {
                if (this.Ativo == false) return "Inativo";
                return "Ativo";
            }
        }

        /// <summary>
        /// Not serialized. It is derived from Componentes on each read.
        /// </summary>
        public bool IsComponente
        {
            get
            {
                // Worked example: a freshly constructed item has a null list and reads true, while
                // an item given an empty list reads false.
                return this.Componentes == null;
            }
        }

        /// <summary>
        /// Both arguments must be non-null, or the first line throws NullReferenceException. Every
        /// value goes through destino's setters, so each one that differs raises its notification
        /// on destino. Copying Codigo, Descricao, Marca and Modelo can raise Caption up to four
        /// times.
        /// </summary>
        public static void Copia(ItemDeImobilizadoBO origem, ItemDeImobilizadoBO destino)
        {
            destino.Adquirido = origem.Adquirido;
            destino.AnoDeFabricacao = origem.AnoDeFabricacao;
            destino.Ativo = origem.Ativo;
            destino.Capacidade = origem.Capacidade;
            destino.Chassi = origem.Chassi;
            destino.Codigo = origem.Codigo;
            destino.CodigoDeFrota = origem.CodigoDeFrota;
            destino.ConsomeCombustivel = origem.ConsomeCombustivel;
            destino.Cor = origem.Cor;
            destino.CpfCnpj = origem.CpfCnpj;
            destino.DataDeAquisicao = origem.DataDeAquisicao;
            destino.Descricao = origem.Descricao;
            destino.FrequenciaDeDepreciacao = origem.FrequenciaDeDepreciacao;
            // Id is copied like any other value, so the copy carries the same identity as the
            // source.
            destino.Id = origem.Id;
            destino.IdCategoria = origem.IdCategoria;
            destino.IdCentroDeCustoDepreciacao = origem.IdCentroDeCustoDepreciacao;
            destino.IdContaContabil = origem.IdContaContabil;
            destino.IdContaContabilDepreciacao = origem.IdContaContabilDepreciacao;
            destino.IdEmpresa = origem.IdEmpresa;
            destino.IdFazenda = origem.IdFazenda;
            destino.IdItemPrincipal = origem.IdItemPrincipal;
            destino.IdUnidadeDeMedida = origem.IdUnidadeDeMedida;
            destino.IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio;
            destino.Localizacao = origem.Localizacao;
            destino.Marca = origem.Marca;
            destino.Modelo = origem.Modelo;
            destino.NumeroDeSerie = origem.NumeroDeSerie;
            destino.Observacoes = origem.Observacoes;
            destino.Placa = origem.Placa;
            destino.Potencia = origem.Potencia;
            destino.Quantidade = origem.Quantidade;
            destino.Renavam = origem.Renavam;
            destino.TaxaDeValorResidual = origem.TaxaDeValorResidual;
            destino.TipoDeUso = origem.TipoDeUso;
            destino.UnidadeDeTrabalho = origem.UnidadeDeTrabalho;
            destino.ValorAtual = origem.ValorAtual;
            destino.ValorDeAquisicao = origem.ValorDeAquisicao;
            destino.ValorDeMercado = origem.ValorDeMercado;
            destino.VidaUtil = origem.VidaUtil;
            destino.AbreviaturaDaUnidadeDeMedida = origem.AbreviaturaDaUnidadeDeMedida;
            destino.CaptionDaContaContabil = origem.CaptionDaContaContabil;
            destino.NomeDaCategoria = origem.NomeDaCategoria;
            destino.NomeDaEmpresa = origem.NomeDaEmpresa;
            destino.NomeDaFazenda = origem.NomeDaFazenda;
            destino.NomeDaUnidadeDeNegocio = origem.NomeDaUnidadeDeNegocio;
            // The value goes through the setter, so DataDaReforma is raised when it differs, and
            // the value is stored with the setter's UTC relabel.
            destino.DataDaReforma = origem.DataDaReforma;
            // Assigning the same array reference makes the copy share the source's TimeStamp
            // bytes. The setter also raises TimeStamp here whether or not the value changed.
            destino.TimeStamp = origem.TimeStamp;

            // When the source has no list, the method stops here and makes no assignment to
            // destino.Componentes.
            if (origem.Componentes == null) return;
            // A new list is created rather than reusing the source's, so adding to or removing
            // from one item's components does not affect the other's.
            destino.Componentes = new List<ItemDeImobilizadoBO>();
            // The loop reads destino.Componentes through the getter on each Add, so it relies on
            // the list assigned just above. A null entry in the source list throws
            // NullReferenceException when Clona is called on it.
            foreach (var componente in origem.Componentes)
            {
                // Each child is cloned through Clona, which calls Copia again, so the whole tree
                // is copied depth-first. The recursion assumes the tree has no cycles: an item
                // that appears among its own descendants would recurse until the stack overflows.
                destino.Componentes.Add(componente.Clona());
            }
        }

        /// <summary>
        /// Builds a detached copy: a new instance with the parameterless constructor, filled by
        /// Copia. Its component tree is deep-copied, while strings and the TimeStamp array are
        /// shared by reference.
        /// </summary>
        public ItemDeImobilizadoBO Clona()
        {
            ItemDeImobilizadoBO clone = new ItemDeImobilizadoBO();
            // The new object starts with default fields, so Copia raises a notification for every
            // value that is not a default. Values that are already default, such as 0, false and
            // null, raise nothing.
            Copia(this, clone);
            return clone;
        }

        #endregion
    }
}
