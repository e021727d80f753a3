/*
 * Holds one customer/supplier record as a data-contract business object. Each serialized property
 * keeps its value in a private field and, when the value really changes, calls OnPropertyChanged
 * with its own name and with any computed property that reads it. Nome, NomeFantasia and Id feed
 * the display string NomeENomeFantasia, and Juridica, Cnpj and Cpf feed CpfCnpj and
 * CpfCnpjFormatado. Copia and Clona build a copy with new category and bank-account lists. Valida
 * gathers every rule breach into one exception. The nested ContaCorrente type describes a bank
 * account and has its own copy-and-clone pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Data.Linq.Mapping;
using RENRAVO.Infra.TypeExtension;
using Domain.service;
using Domain.dto;
using Domain.constants;

namespace Domain.bo
{
    /// <summary>
    /// Serialized under the contract name and the single-letter member names in the attributes, so
    /// changing any DataMember Name changes the serialized format. Members marked IgnoreDataMember
    /// are not part of the contract and exist only in memory.
    /// </summary>
    [DataContract(Name = "DC001", Namespace = "")]
    public class ClienteFornecedorBO : BusinessObjectBase
    {
        #region "DataMembers"

        /// <summary>
        /// Besides its own name, notifies NomeENomeFantasia, because that display string includes
        /// the Id padded to at least three digits.
        /// </summary>
        [DataMember(Name = "A")]
        public int Id
        {
            get { return this.id; }
            set
            {
                if (this.id != value)
                {
                    this.id = value;
                    this.OnPropertyChanged("NomeENomeFantasia");
                    this.OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// There is no equality check here, unlike the other setters, so every assignment raises a
        /// notification, even one that passes the same array again. The array reference is stored
        /// as given.
        /// </summary>
        [DataMember(Name = "B")]
        public byte[] TimeStamp
        {
            get { return this.timeStamp; }
            set
            {
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// Ordinal comparison means a change of letter case alone counts as a change and raises
        /// both notifications.
        /// </summary>
        [DataMember(Name = "C")]
        public string Nome
        {
            get { return this.nome; }
            set
            {
                if (!String.Equals(this.nome, value, StringComparison.Ordinal))
                {
                    this.nome = value;
                    this.OnPropertyChanged("NomeENomeFantasia");
                    this.OnPropertyChanged("Nome");
                }
            }
        }

        /// <summary>
        /// Also notifies NomeENomeFantasia, whose suffix depends on this value and on whether Nome
        /// already contains it.
        /// </summary>
        [DataMember(Name = "D")]
        public string NomeFantasia
        {
            get { return this.nomeFantasia; }
            set
            {
                if (!String.Equals(this.nomeFantasia, value, StringComparison.Ordinal))
                {
                    this.nomeFantasia = value;
                    this.OnPropertyChanged("NomeENomeFantasia");
                    this.OnPropertyChanged("NomeFantasia");
                }
            }
        }

        /// <summary>
        /// Switches which stored document CpfCnpj and CpfCnpjFormatado read, so both computed names
        /// are notified. The stored Cnpj and Cpf values are left untouched, and switching back
        /// shows the earlier document again.
        /// </summary>
        [DataMember(Name = "E")]
        public bool Juridica
        {
            get { return this.juridica; }
            set
            {
                if (this.juridica != value)
                {
                    this.juridica = value;
                    this.OnPropertyChanged("CpfCnpj");
                    this.OnPropertyChanged("CpfCnpjFormatado");
                    this.OnPropertyChanged("Juridica");
                }
            }
        }

        /// <summary>
        /// Assigning null is ignored and keeps the previous value. Any other value is stored with
        /// '.', '/' and '-' removed, so "12.345.678/0001-95" is stored as "12345678000195". With
        /// EmitDefaultValue=false, a null field is left out of serialized output.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "F")]
        public string Cnpj
        {
            get { return this.cnpj; }
            set
            {
                if (!String.Equals(this.cnpj, value, StringComparison.Ordinal) && value != null)
                {
                    // Removing the separators means a masked entry and an unmasked entry of the
                    // same digits end up stored identically.
                    this.cnpj = value.Replace(".", "").Replace("/", "").Replace("-", "");
                    this.OnPropertyChanged("CpfCnpj");
                    this.OnPropertyChanged("CpfCnpjFormatado");
                    this.OnPropertyChanged("Cnpj");
                }
            }
        }

        /// <summary>
        /// Same rule as Cnpj, but only '.' and '-' are stripped: "123.456.789-09" is stored as
        /// "12345678909". A null assignment keeps the old value.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "G")]
        public string Cpf
        {
            get { return this.cpf; }
            set
            {
                if (!String.Equals(this.cpf, value, StringComparison.Ordinal) && value != null)
                {
                    this.cpf = value.Replace(".", "").Replace("-", "");
                    this.OnPropertyChanged("CpfCnpj");
                    this.OnPropertyChanged("CpfCnpjFormatado");
                    this.OnPropertyChanged("Cpf");
                }
            }
        }

        /// <summary>
        /// This plain string member and the similar ones that follow store the value unchanged,
        /// null included. They notify only their own name when the ordinal comparison finds a
        /// difference.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "H")]
        public string Rg
        {
            get { return this.rg; }
            set
            {
                if (!String.Equals(this.rg, value, StringComparison.Ordinal))
                {
                    this.rg = value;
                    this.OnPropertyChanged("Rg");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Name = "I")]
        public string InscricaoEstadual
        {
            get { return this.inscricaoEstadual; }
            set
            {
                if (!String.Equals(this.inscricaoEstadual, value, StringComparison.Ordinal))
                {
                    this.inscricaoEstadual = value;
                    this.OnPropertyChanged("InscricaoEstadual");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Name = "J")]
        public string Logradouro
        {
            get { return this.logradouro; }
            set
            {
                if (!String.Equals(this.logradouro, value, StringComparison.Ordinal))
                {
                    this.logradouro = value;
                    this.OnPropertyChanged("Logradouro");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Name = "K")]
        public string Numero
        {
            get { return this.numero; }
            set
            {
                if (!String.Equals(this.numero, value, StringComparison.Ordinal))
                {
                    this.numero = value;
                    this.OnPropertyChanged("Numero");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Name = "L")]
        public string Complemento
        {
            get { return this.complemento; }
            set
            {
                if (!String.Equals(this.complemento, value, StringComparison.Ordinal))
                {
                    this.complemento = value;
                    this.OnPropertyChanged("Complemento");
                }
            }
        }

        /// <summary>
        /// Only this key is serialized. The Municipio object further down is IgnoreDataMember, and
        /// neither setter updates the other, so the two can disagree until some caller sets both.
        /// </summary>
        [DataMember(Name = "M")]
        public int IdMunicipio
        {
            get { return this.idMunicipio; }
            set
            {
                if (this.idMunicipio != value)
                {
                    this.idMunicipio = value;
                    this.OnPropertyChanged("IdMunicipio");
                }
            }
        }

        /// <summary>
        /// Same null-skipping rule as Cnpj, with only hyphens removed, so "01234-567" becomes
        /// "01234567".
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "N")]
        public string Cep
        {
            get { return this.cep; }
            set
            {
                if (!String.Equals(this.cep, value, StringComparison.Ordinal) && value != null)
                {
                    this.cep = value.Replace("-", "");
                    this.OnPropertyChanged("Cep");
                }
            }
        }

        /// <summary>
        /// Stored as typed. Its format is checked only in Valida, where an empty value is accepted.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "O")]
        public string Email
        {
            get { return this.email; }
            set
            {
                if (!String.Equals(this.email, value, StringComparison.Ordinal))
                {
                    this.email = value;
                    this.OnPropertyChanged("Email");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Name = "P")]
        public string EmailNotificacaoPagamentos
        {
            get { return this.emailNotificacaoPagamentos; }
            set
            {
                if (!String.Equals(this.emailNotificacaoPagamentos, value, StringComparison.Ordinal))
                {
                    this.emailNotificacaoPagamentos = value;
                    this.OnPropertyChanged("EmailNotificacaoPagamentos");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Name = "Q")]
        public string Telefone
        {
            get { return this.telefone; }
            set
            {
                if (!String.Equals(this.telefone, value, StringComparison.Ordinal))
                {
                    this.telefone = value;
                    this.OnPropertyChanged("Telefone");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Name = "R")]
        public string Fax
        {
            get { return this.fax; }
            set
            {
                if (!String.Equals(this.fax, value, StringComparison.Ordinal))
                {
                    this.fax = value;
                    this.OnPropertyChanged("Fax");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Name = "S")]
        public string Telefone1
        {
            get { return this.telefone1; }
            set
            {
                if (!String.Equals(this.telefone1, value, StringComparison.Ordinal))
                {
                    this.telefone1 = value;
                    this.OnPropertyChanged("Telefone1");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Name = "T")]
        public string Telefone2
        {
            get { return this.telefone2; }
            set
            {
                if (!String.Equals(this.telefone2, value, StringComparison.Ordinal))
                {
                    this.telefone2 = value;
                    this.OnPropertyChanged("Telefone2");
                }
            }
        }

        /// <summary>
        /// Together with IsFornecedor this sets the record's type. Valida needs at least one of
        /// them to be true, and then needs IdContaCliente or IdContaFornecedor to match each one
        /// that is set.
        /// </summary>
        [DataMember(Name = "U")]
        public bool IsCliente
        {
            get { return this.isCliente; }
            set
            {
                if (this.isCliente != value)
                {
                    this.isCliente = value;
                    this.OnPropertyChanged("IsCliente");
                }
            }
        }

        [DataMember(Name = "V")]
        public bool IsFornecedor
        {
            get { return this.isFornecedor; }
            set
            {
                if (this.isFornecedor != value)
                {
                    this.isFornecedor = value;
                    this.OnPropertyChanged("IsFornecedor");
                }
            }
        }

        [DataMember(Name = "X")]
        public bool Ativo
        {
            get { return this.ativo; }
            set
            {
                if (this.ativo != value)
                {
                    this.ativo = value;
                    this.OnPropertyChanged("Ativo");
                }
            }
        }

        /// <summary>
        /// Nullable keys are compared with Object.Equals, so null to null is not a change while
        /// null to a value is. With EmitDefaultValue=false, a null key is left out of the
        /// serialized form.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "W")]
        public int? IdContaCliente
        {
            get { return this.idContaCliente; }
            set
            {
                if (!Object.Equals(this.idContaCliente, value))
                {
                    this.idContaCliente = value;
                    this.OnPropertyChanged("IdContaCliente");
                }
            }
        }

        /// <summary>
        /// Unlike IdContaCliente, this key has no EmitDefaultValue=false, so it is written even
        /// when null.
        /// </summary>
        [DataMember(Name = "Y")]
        public int? IdContaFornecedor
        {
            get { return this.idContaFornecedor; }
            set
            {
                if (!Object.Equals(this.idContaFornecedor, value))
                {
                    this.idContaFornecedor = value;
                    this.OnPropertyChanged("IdContaFornecedor");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Name = "Z")]
        public string Bairro
        {
            get { return this.bairro; }
            set
            {
                if (!String.Equals(this.bairro, value, StringComparison.Ordinal))
                {
                    this.bairro = value;
                    this.OnPropertyChanged("Bairro");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Name = "a")]
        public string InscricaoMunicipal
        {
            get { return this.inscricaoMunicipal; }
            set
            {
                if (!String.Equals(this.inscricaoMunicipal, value, StringComparison.Ordinal))
                {
                    this.inscricaoMunicipal = value;
                    this.OnPropertyChanged("InscricaoMunicipal");
                }
            }
        }




        /// <summary>
        /// Free text at this point. Valida accepts it only when it is empty or found in
        /// FormasDeLancamentoDeRebates.Formas.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "b")]
        public string FormaDeLancamentoDosRebates
        {
            get { return this.formaDeLancamentoDosRebates; }
            set
            {
                if (!String.Equals(this.formaDeLancamentoDosRebates, value, StringComparison.Ordinal))
                {
                    this.formaDeLancamentoDosRebates = value;
                    this.OnPropertyChanged("FormaDeLancamentoDosRebates");
                }
            }
        }

        /// <summary>
        /// A percentage figure. Valida rejects values above 100, so 100 itself passes.
        /// </summary>
        [DataMember(Name = "c")]
        public decimal PercentagemDeRebateMateriais
        {
            get { return this.percentagemDeRebateMateriais; }
            set
            {
                if (!decimal.Equals(this.percentagemDeRebateMateriais, value))
                {
                    this.percentagemDeRebateMateriais = value;
                    this.OnPropertyChanged("PercentagemDeRebateMateriais");
                }
            }
        }

        [DataMember(Name = "d")]
        public decimal PercentagemDeRebateServicos
        {
            get { return this.percentagemDeRebateServicos; }
            set
            {
                if (!decimal.Equals(this.percentagemDeRebateServicos, value))
                {
                    this.percentagemDeRebateServicos = value;
                    this.OnPropertyChanged("PercentagemDeRebateServicos");
                }
            }
        }

        /// <summary>
        /// Optional key, omitted from serialized output when null.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "e")]
        public int? IdModeloNFServicos
        {
            get { return this.idModeloNFServicos; }
            set
            {
                if (!Object.Equals(this.idModeloNFServicos, value))
                {
                    this.idModeloNFServicos = value;
                    this.OnPropertyChanged("IdModeloNFServicos");
                }
            }
        }

        /// <summary>
        /// Also limited by Valida to at most 100. No lower bound is checked.
        /// </summary>
        [DataMember(Name = "f")]
        public decimal TaxaDeAdministracao
        {
            get { return this.taxaDeAdministracao; }
            set
            {
                if (!decimal.Equals(this.taxaDeAdministracao, value))
                {
                    this.taxaDeAdministracao = value;
                    this.OnPropertyChanged("TaxaDeAdministracao");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Name = "g")]
        public string FormaDeCobranca
        {
            get { return this.formaDeCobranca; }
            set
            {
                if (!String.Equals(this.formaDeCobranca, value, StringComparison.Ordinal))
                {
                    this.formaDeCobranca = value;
                    this.OnPropertyChanged("FormaDeCobranca");
                }
            }
        }

        /// <summary>
        /// Key counterpart of the in-memory ContaContabilDeReceita. The two are set independently.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "h")]
        public int? IdContaDeReceita
        {
            get { return this.idContaDeReceita; }
            set
            {
                if (!Object.Equals(this.idContaDeReceita, value))
                {
                    this.idContaDeReceita = value;
                    this.OnPropertyChanged("IdContaDeReceita");
                }
            }
        }

        /// <summary>
        /// Key counterpart of the in-memory UnidadeDeNegocio. Copia copies both, but neither setter
        /// touches the other.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "i")]
        public int? IdUnidadeDeNegocio
        {
            get { return this.idUnidadeDeNegocio; }
            set
            {
                if (!Object.Equals(this.idUnidadeDeNegocio, value))
                {
                    this.idUnidadeDeNegocio = value;
                    this.OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }
        }


        /// <summary>
        /// The setter compares references, so only a different list instance raises a notification.
        /// Adding to or removing from the current list goes unnoticed.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "j")]
        public List<int> IdsCategorias
        {
            get { return this.idsCategorias; }
            set
            {
                if (this.idsCategorias != value)
                {
                    this.idsCategorias = value;
                    this.OnPropertyChanged("IdsCategorias");
                }
            }
        }

        /// <summary>
        /// Same reference-only change check as IdsCategorias. Copia puts a clone of each entry in
        /// the destination instead of sharing the entries.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "k")]
        public List<ContaCorrente> ContasCorrentes
        {
            get { return this.contasCorrentes; }
            set
            {
                if (this.contasCorrentes != value)
                {
                    this.contasCorrentes = value;
                    this.OnPropertyChanged("ContasCorrentes");
                }
            }
        }

        /// <summary>
        /// Not serialized. It is an in-memory companion of IdMunicipio and is not kept in sync with
        /// it by either setter.
        /// </summary>
        [IgnoreDataMember]
        public MunicipioBO Municipio
        {
            get { return this.municipio; }
            set
            {
                if (this.municipio != value)
                {
                    this.municipio = value;
                    this.OnPropertyChanged("Municipio");
                }
            }
        }

        /// <summary>
        /// This and the next two IgnoreDataMember members sit beside the keys IdContaFornecedor,
        /// IdContaCliente and IdContaDeReceita. Changing a key does not change its object, and
        /// changing the object does not change its key.
        /// </summary>
        [IgnoreDataMember]
        public ContaContabilDTO ContaContabilFornecedor
        {
            get { return this.contaContabilFornecedor; }
            set
            {
                if (this.contaContabilFornecedor != value)
                {
                    this.contaContabilFornecedor = value;
                    this.OnPropertyChanged("ContaContabilFornecedor");
                }
            }
        }

        [IgnoreDataMember]
        public ContaContabilDTO ContaContabilCliente
        {
            get { return this.contaContabilCliente; }
            set
            {
                if (this.contaContabilCliente != value)
                {
                    this.contaContabilCliente = value;
                    this.OnPropertyChanged("ContaContabilCliente");
                }
            }
        }

        [IgnoreDataMember]
        public ContaContabilDTO ContaContabilDeReceita
        {
            get { return this.contaContabilDeReceita; }
            set
            {
                if (this.contaContabilDeReceita != value)
                {
                    this.contaContabilDeReceita = value;
                    this.OnPropertyChanged("ContaContabilDeReceita");
                }
            }
        }

        /// <summary>
        /// Companion object of IdUnidadeDeNegocio, not serialized.
        /// </summary>
        [IgnoreDataMember]
        public UnidadeDeNegocioBO UnidadeDeNegocio
        {
            get { return this.unidadeDeNegocio; }
            set
            {
                if (this.unidadeDeNegocio != value)
                {
                    this.unidadeDeNegocio = value;
                    this.OnPropertyChanged("UnidadeDeNegocio");
                }
            }
        }
        #endregion


        #region "Declarations"

        /// <summary>
        /// Backing fields for the properties above. The setters are the only place that strips
        /// separators from cnpj, cpf and cep and raises notifications, so writing these fields
        /// directly skips both.
        /// </summary>
        private int id;
        private byte[] timeStamp;
        private string nome;
        private string nomeFantasia;
        private bool juridica;
        /// <summary>
        /// These three start as empty strings rather than null, so a newly constructed object
        /// already has strings for CpfCnpj, CpfCnpjFormatado and Valida. The null-skipping setters
        /// never replace them with null.
        /// </summary>
        private string cnpj = string.Empty;
        private string cpf = string.Empty;
        private string rg;
        private string inscricaoEstadual;
        private string logradouro;
        private string numero;
        private string complemento;
        private int idMunicipio;
        private string cep = string.Empty;
        private string email;
        private string emailNotificacaoPagamentos;
        private string telefone;
        private string fax;
        private string telefone1;
        private string telefone2;
        private bool isCliente;
        private bool isFornecedor;
        private bool ativo;
        private int? idContaCliente;
        private int? idContaFornecedor;
        private string bairro;
        private string inscricaoMunicipal;
        private string formaDeLancamentoDosRebates;
        private decimal percentagemDeRebateMateriais;
        private decimal percentagemDeRebateServicos;
        private int? idModeloNFServicos;
        private decimal taxaDeAdministracao;
        private string formaDeCobranca;
        private int? idContaDeReceita;
        private int? idUnidadeDeNegocio;


        /// <summary>
        /// Both lists start null. Copia and PertenceAUmaOuMaisCategorias treat a null list like an
        /// empty one.
        /// </summary>
        private List<int> idsCategorias;
        private List<ContaCorrente> contasCorrentes;
        private MunicipioBO municipio;
        private ContaContabilDTO contaContabilFornecedor;
        private ContaContabilDTO contaContabilCliente;
        private ContaContabilDTO contaContabilDeReceita;
        private UnidadeDeNegocioBO unidadeDeNegocio;

        #endregion


        #region "Properties"

        /// <summary>
        /// Builds "Nome - Id" with Id formatted as "#000", so Id 7 gives "007" and Id 1234 gives
        /// "1234". NomeFantasia is added in parentheses only when it is non-empty and not already a
        /// case-sensitive substring of Nome. For example, Nome "ABC Comercial" with fantasia "ABC"
        /// and Id 7 gives "ABC Comercial - 007", while fantasia "Loja" gives "ABC Comercial - 007
        /// (Loja)". A null Nome formats as empty: " - 007 (Loja)".
        /// </summary>
        public string NomeENomeFantasia
        {
            get
            {
                string s = string.Format("{0} - {1}", Nome, Id.ToString("#000"));
                
                if (!string.IsNullOrEmpty(NomeFantasia) && (Nome == null || !Nome.Contains(NomeFantasia)))
                    s += string.Format(" ({0})", NomeFantasia);

                return s;
            }
        }

        /// <summary>
        /// Returns the stored value of the document Juridica selects. The setters remove separators
        /// from it. The other document stays stored but is ignored here.
        /// </summary>
        public string CpfCnpj
        {
            get
            {
                return (Juridica ? Cnpj : Cpf);
            }
        }

        /// <summary>
        /// Passes a 14-digit CNPJ mask to the Formatted extension for legal entities, and an
        /// 11-digit CPF mask otherwise.
        /// </summary>
        public string CpfCnpjFormatado
        {
            get
            {
                if (Juridica)
                    return Cnpj.Formatted("##.###.###/####-##");
                
                return Cpf.Formatted("###.###.###-##");
            }
        }

        #endregion


        #region "Public Methods"

        /// <summary>
        /// Copies every data member and every in-memory companion from origem onto destino through
        /// the public setters, so destino raises a notification for each value that actually
        /// changes. Strings, numbers, the TimeStamp array and the companion objects are assigned
        /// directly rather than duplicated, while IdsCategorias and ContasCorrentes get new lists.
        /// Because the Cnpj, Cpf and Cep setters skip null, a null in origem leaves destino's
        /// current value in place.
        /// </summary>
        public static void Copia(ClienteFornecedorBO origem, ClienteFornecedorBO destino)
        {
            destino.Ativo = origem.Ativo;
            destino.Bairro = origem.Bairro;
            destino.Cep = origem.Cep;
            destino.Cnpj = origem.Cnpj;
            destino.Complemento = origem.Complemento;
            destino.ContaContabilFornecedor = origem.ContaContabilFornecedor;
            destino.ContaContabilCliente = origem.ContaContabilCliente;
            destino.ContaContabilDeReceita = origem.ContaContabilDeReceita;
            destino.Cpf = origem.Cpf;
            destino.Email = origem.Email;
            destino.EmailNotificacaoPagamentos = origem.EmailNotificacaoPagamentos;
            destino.Fax = origem.Fax;
            destino.Id = origem.Id;
            destino.IdContaCliente = origem.IdContaCliente;
            destino.IdContaFornecedor = origem.IdContaFornecedor;
            destino.IdMunicipio = origem.IdMunicipio;
            destino.InscricaoEstadual = origem.InscricaoEstadual;
            destino.InscricaoMunicipal = origem.InscricaoMunicipal;
            destino.IsCliente = origem.IsCliente;
            destino.IsFornecedor = origem.IsFornecedor;
            // Juridica is set after Cnpj and Cpf. Each of these setters notifies the computed
            // document names on its own, so the order does not change the final values.
            destino.Juridica = origem.Juridica;
            destino.Logradouro = origem.Logradouro;
            destino.Municipio = origem.Municipio;
            destino.Nome = origem.Nome;
            destino.NomeFantasia = origem.NomeFantasia;
            destino.Numero = origem.Numero;
            destino.Rg = origem.Rg;
            destino.Telefone = origem.Telefone;
            destino.Telefone1 = origem.Telefone1;
            destino.Telefone2 = origem.Telefone2;
            destino.TimeStamp = origem.TimeStamp;

            destino.FormaDeLancamentoDosRebates = origem.FormaDeLancamentoDosRebates;
            destino.PercentagemDeRebateMateriais = origem.PercentagemDeRebateMateriais;
            destino.PercentagemDeRebateServicos = origem.PercentagemDeRebateServicos;
            destino.IdModeloNFServicos = origem.IdModeloNFServicos;
            destino.TaxaDeAdministracao = origem.TaxaDeAdministracao;
            destino.FormaDeCobranca = origem.FormaDeCobranca;
            destino.IdContaDeReceita = origem.IdContaDeReceita;

            destino.IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio;
            destino.UnidadeDeNegocio = origem.UnidadeDeNegocio;         

            // A null source list becomes an empty list in destino, so after a copy IdsCategorias
            // is never null. Destino's list is new, so later edits to either list stay separate.
            destino.IdsCategorias = new List<int>();
            foreach (int i in origem.IdsCategorias ?? new List<int>())
                destino.IdsCategorias.Add(i);

            // Each bank account is cloned, so editing destino's accounts does not touch origem's.
            // The new list is assigned before it is filled, so the single ContasCorrentes
            // notification fires while the list is still empty.
            destino.ContasCorrentes = new List<ContaCorrente>();
            foreach (ContaCorrente cc in origem.ContasCorrentes ?? new List<ContaCorrente>())
                destino.ContasCorrentes.Add(cc.Clona());
        }

        /// <summary>
        /// Copies into a fresh instance. The new object starts with empty cnpj, cpf and cep, so if
        /// this object holds null in any of them, the clone has an empty string there instead.
        /// </summary>
        public ClienteFornecedorBO Clona()
        {
            ClienteFornecedorBO clone = new ClienteFornecedorBO();

            Copia(this, clone);

            return clone;
        }

        /// <summary>
        /// Checks every rule rather than stopping at the first, and appends one line per breach. It
        /// then throws a single Exception listing them all, so a normal return means the record
        /// passed. For example, a supplier with a fantasia name and a valid CNPJ, but with an empty
        /// Nome and a null IdContaFornecedor, produces a message with exactly two lines.
        /// </summary>
        public void Valida() 
        {
            StringBuilder problemas = new StringBuilder();

            if (!this.IsCliente && !this.IsFornecedor)
                problemas.AppendLine("Tipo n\x00E3o informado!");

            if (String.IsNullOrEmpty(Nome))
                problemas.AppendLine("Raz\x00E3o social n\x00E3o informada!");

            if (String.IsNullOrEmpty(NomeFantasia))
                problemas.AppendLine("Nome fantasia n\x00E3o informado!");

            // A document counts as present when CpfCnpj still has characters after Unformatted and
            // Trim. Only then does a validator run, so a missing document yields one message, not
            // two.
            bool possuiCpfCnpj = this.CpfCnpj.Unformatted().Trim().Length > 0;           

            if (!possuiCpfCnpj)
                problemas.AppendLine("CNPJ/CPF n\x00E3o informado!");

            // Juridica selects exactly one of these two checks, so a record is never tested as
            // both a CNPJ and a CPF.
            if (possuiCpfCnpj && Juridica && !ValidadorDeCnpj.Valida(CpfCnpj))
                problemas.AppendLine("CNPJ incorreto!");

            if (possuiCpfCnpj && !Juridica && !ValidadorDeCpf.Valida(CpfCnpj))
                problemas.AppendLine("CPF incorreto!");

            // Both e-mail fields are optional. A value is checked only when it is non-empty.
            if (!string.IsNullOrEmpty(Email) && !ValidadorDeEmail.Valida(Email))
                problemas.AppendLine("Email inválido!");

            if (!string.IsNullOrEmpty(EmailNotificacaoPagamentos) && !ValidadorDeEmail.Valida(EmailNotificacaoPagamentos))
                problemas.AppendLine("Email para notificação de pagamentos inválido!");

            // The required accounting key follows the type flags, so a record that is both
            // customer and supplier needs both keys.
            if (this.IsCliente && this.IdContaCliente == null)
                problemas.AppendLine("Conta cont\x00E1bil de cliente n\x00E3o informada!");
           
            if (this.IsFornecedor && this.IdContaFornecedor == null)
                problemas.AppendLine("Conta cont\x00E1bil de fornecedor n\x00E3o informada!");

            // Empty means no rebate form is chosen and is accepted. Any other value must be found
            // by Contains in FormasDeLancamentoDeRebates.Formas.
            if (!String.IsNullOrEmpty(this.FormaDeLancamentoDosRebates) &&
                !FormasDeLancamentoDeRebates.Formas.Contains(this.FormaDeLancamentoDosRebates))
                problemas.AppendLine("Forma de lan\x00E7amento dos rebates inválida!");

            // Only the upper bound is tested: exactly 100 passes, 100.01 fails, and negative
            // values are not reported.
            if (this.PercentagemDeRebateMateriais > 100)
                problemas.AppendLine("Percentagem de rebate sobre compras de materiais superior ao limite máximo de 100%!");

            if (this.PercentagemDeRebateServicos > 100)
                problemas.AppendLine("Percentagem de rebate sobre serviços superior ao limite máximo de 100%!");

            if (this.TaxaDeAdministracao > 100)
                problemas.AppendLine("Taxa de administração superior ao limite máximo de 100%!");

            // Bank accounts are optional. When there are some, a null agency code or account
            // number in any of them adds one message for the whole list, not one per account. Only
            // null counts as missing, so an empty string passes.
            if (ContasCorrentes != null && ContasCorrentes.Any())
            {
                if (ContasCorrentes.Count(c => c.CodigoDaAgencia == null) > 0)
                    problemas.AppendLine("Código da agência não informado!");

                if (ContasCorrentes.Count(c => c.NumeroDaConta == null) > 0)
                    problemas.AppendLine("Número da conta não informado!");
            }           

            // AppendLine ends each message with a newline, so the exception text ends with a
            // trailing line break.
            if (problemas.Length > 0)
                throw new Exception(problemas.ToString());
        }

        /// <summary>
        /// Returns true when this record's categories and the given ids share at least one value.
        /// For example, own {1, 4} against {4, 9} gives true, and against {2} gives false. An unset
        /// or empty own list returns false before the argument is looked at.
        /// </summary>
        public bool PertenceAUmaOuMaisCategorias(IEnumerable<int> idsCategorias)
        {
            if (IdsCategorias == null || !IdsCategorias.Any())
                return false;

            return IdsCategorias.Intersect(idsCategorias).Any();
        }

        #endregion


        /// <summary>
        /// One bank account of a customer/supplier, serialized under its own contract name with
        /// member names that reuse the outer class's letters. It follows the same
        /// change-check-then-notify pattern as the outer class.
        /// </summary>
        [DataContract(Name = "DC013", Namespace = "")]
        public class ContaCorrente : BusinessObjectBase
        {
            #region "DataMembers"

            [DataMember(Name = "A")]
            public int Id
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

            /// <summary>
            /// Like the outer TimeStamp, it notifies on every assignment and stores the array
            /// reference as given.
            /// </summary>
            [DataMember(Name = "B")]
            public byte[] TimeStamp
            {
                get { return this.timeStamp; }
                set
                {
                    this.timeStamp = value;
                    this.OnPropertyChanged("TimeStamp");
                }
            }

            [DataMember(Name = "C")]
            public int IdClienteFornecedor
            {
                get { return this.idClienteFornecedor; }
                set
                {
                    if (this.idClienteFornecedor != value)
                    {
                        this.idClienteFornecedor = value;
                        this.OnPropertyChanged("IdClienteFornecedor");
                    }
                }
            }

            [DataMember(Name = "D")]
            public int IdBanco
            {
                get { return this.idBanco; }
                set
                {
                    if (this.idBanco != value)
                    {
                        this.idBanco = value;
                        this.OnPropertyChanged("IdBanco");
                    }
                }
            }

            [DataMember(EmitDefaultValue = false, Name = "E")]
            public string CodigoDoBanco
            {
                get { return this.codigoDoBanco; }
                set
                {
                    if (!String.Equals(this.codigoDoBanco, value, StringComparison.Ordinal))
                    {
                        this.codigoDoBanco = value;
                        this.OnPropertyChanged("CodigoDoBanco");
                    }
                }
            }

            [DataMember(EmitDefaultValue = false, Name = "F")]
            public string NomeDoBanco
            {
                get { return this.nomeDoBanco; }
                set
                {
                    if (!String.Equals(this.nomeDoBanco, value, StringComparison.Ordinal))
                    {
                        this.nomeDoBanco = value;
                        this.OnPropertyChanged("NomeDoBanco");
                    }
                }
            }

            /// <summary>
            /// The outer Valida reports an account whose code here is null, and checks
            /// NumeroDaConta the same way. Empty strings are not reported.
            /// </summary>
            [DataMember(EmitDefaultValue = false, Name = "G")]
            public string CodigoDaAgencia
            {
                get { return this.codigoDaAgencia; }
                set
                {
                    if (!String.Equals(this.codigoDaAgencia, value, StringComparison.Ordinal))
                    {
                        this.codigoDaAgencia = value;
                        this.OnPropertyChanged("CodigoDaAgencia");
                    }
                }
            }

            [DataMember(EmitDefaultValue = false, Name = "H")]
            public string NomeDaAgencia
            {
                get { return this.nomeDaAgencia; }
                set
                {
                    if (!String.Equals(this.nomeDaAgencia, value, StringComparison.Ordinal))
                    {
                        this.nomeDaAgencia = value;
                        this.OnPropertyChanged("NomeDaAgencia");
                    }
                }
            }

            [DataMember(EmitDefaultValue = false, Name = "I")]
            public string NumeroDaConta
            {
                get { return this.numeroDaConta; }
                set
                {
                    if (!String.Equals(this.numeroDaConta, value, StringComparison.Ordinal))
                    {
                        this.numeroDaConta = value;
                        this.OnPropertyChanged("NumeroDaConta");
                    }
                }
            }

            [DataMember(EmitDefaultValue = false, Name = "J")]
            public string TipoDeConta
            {
                get { return this.tipoDeConta; }
                set
                {
                    if (!String.Equals(this.tipoDeConta, value, StringComparison.Ordinal))
                    {
                        this.tipoDeConta = value;
                        this.OnPropertyChanged("TipoDeConta");
                    }
                }
            }
            #endregion


            #region "Declarations"

            /// <summary>
            /// No initializers here, so every string starts null. An account left unfilled after
            /// construction is therefore caught by the outer Valida's null checks on agency and
            /// account number.
            /// </summary>
            private int id;
            private byte[] timeStamp;
            private int idClienteFornecedor;
            private int idBanco;
            private string codigoDoBanco;
            private string nomeDoBanco;
            private string codigoDaAgencia;
            private string nomeDaAgencia;
            private string numeroDaConta;
            private string tipoDeConta;
          
            #endregion
            

            #region "Public Methods"

            /// <summary>
            /// Member-by-member copy through the setters. Every member is a number, a string or the
            /// TimeStamp array, and the array is assigned rather than duplicated, so source and
            /// copy share it.
            /// </summary>
            public static void Copia(ContaCorrente origem, ContaCorrente destino)
            {
                destino.CodigoDaAgencia = origem.CodigoDaAgencia;
                destino.CodigoDoBanco = origem.CodigoDoBanco;
                destino.Id = origem.Id;
                destino.IdBanco = origem.IdBanco;
                destino.IdClienteFornecedor = origem.IdClienteFornecedor;
                destino.NomeDaAgencia = origem.NomeDaAgencia;
                destino.NomeDoBanco = origem.NomeDoBanco;
                destino.NumeroDaConta = origem.NumeroDaConta;
                destino.TimeStamp = origem.TimeStamp;
                destino.TipoDeConta = origem.TipoDeConta;
            }

            /// <summary>
            /// The outer Copia calls this for each account, so a copied customer/supplier gets its
            /// own account objects.
            /// </summary>
            public ContaCorrente Clona()
            {
                ContaCorrente clone = new ContaCorrente();

                Copia(this, clone);

                return clone;
            }

            #endregion
        }
    }
}
