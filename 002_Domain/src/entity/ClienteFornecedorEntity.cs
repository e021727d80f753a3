/*
 * Maps one row of the ClienteFornecedor table with LINQ to SQL: address, tax identifiers,
 * contacts, ledger-account links, and rebate and fee settings of a party that can be a customer, a
 * supplier or both. Every property is a [Column], so each field is read and written with the row.
 * No Storage member is named, so LINQ to SQL goes through the property setters when it loads a
 * row, and loading also calls OnPropertyChanged for values that differ from the defaults. Each
 * setter except TimeStamp's returns early on an equal value, so listeners see only real changes.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Customer or supplier (or both) kept in the ClienteFornecedor table. The class name differs
    /// from its table, so the table name is set explicitly.
    /// </summary>
    [Table(Name = "ClienteFornecedor")]
    public class ClienteFornecedorEntity : BasicEntity {

        /// <summary>
        /// Backing fields start at the CLR defaults: null strings, false flags, 0 for int and
        /// decimal, and null for int?. A new entity is therefore inactive, neither customer nor
        /// supplier, and has IdMunicipio 0 until these are set.
        /// </summary>
        private int id;
        private byte[] timeStamp;
        private bool ativo;
        private string bairro;
        private string cep;
        private string cnpj;
        private string complemento;
        private string cpf;
        private string email;
        private string emailNotificacaoPagamentos;
        private string fax;
        private int? idContaCliente;
        private int? idContaFornecedor;
        private int idMunicipio;
        private string inscricaoEstadual;
        private string inscricaoMunicipal;
        private bool isCliente;
        private bool isFornecedor;
        private bool juridica;
        private string logradouro;
        private string nome;
        private string nomeFantasia;
        private string numero;
        private string rg;
        private string telefone;
        private string telefone1;
        private string telefone2;
        private string formaDeLancamentoDosRebates;
        private decimal percentagemDeRebateMateriais;
        private decimal percentagemDeRebateServicos;
        private int? idModeloNFServicos;
        private decimal taxaDeAdministracao;
        private string formaDeCobranca;
        private int? idContaDeReceita;
        private int? idUnidadeDeNegocio;

        /// <summary>
        /// IsDbGenerated lets the database assign Id on insert, and LINQ to SQL reads it back after
        /// SubmitChanges, so a new entity holds 0 until then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get { return id; }
            set {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// IsVersion marks the row-version column LINQ to SQL uses for optimistic concurrency. An
        /// update or delete puts the stamp read earlier into its WHERE clause and fails with a
        /// change conflict if the row changed since. The setter skips the equality check that
        /// byte[] == could only do by reference, so every assignment notifies.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get { return timeStamp; }
            set {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// Ativo defaults to false, so a party created in code is inactive unless this is set
        /// before saving.
        /// </summary>
        [Column]
        public bool Ativo {
            get { return ativo; }
            set {
                if (ativo == value) return;
                ativo = value;
                OnPropertyChanged("Ativo");
            }
        }

        [Column]
        public string Bairro {
            get { return bairro; }
            set {
                if (bairro == value) return;
                bairro = value;
                OnPropertyChanged("Bairro");
            }
        }

        [Column]
        public string Cep {
            get { return cep; }
            set {
                if (cep == value) return;
                cep = value;
                OnPropertyChanged("Cep");
            }
        }

        /// <summary>
        /// Cnpj and Cpf are stored as given, with no format or check-digit validation. This class
        /// does not tie either one to Juridica, so both may be filled or both null.
        /// </summary>
        [Column]
        public string Cnpj {
            get { return cnpj; }
            set {
                if (cnpj == value) return;
                cnpj = value;
                OnPropertyChanged("Cnpj");
            }
        }

        [Column]
        public string Complemento {
            get { return complemento; }
            set {
                if (complemento == value) return;
                complemento = value;
                OnPropertyChanged("Complemento");
            }
        }

        [Column]
        public string Cpf {
            get { return cpf; }
            set {
                if (cpf == value) return;
                cpf = value;
                OnPropertyChanged("Cpf");
            }
        }

        [Column]
        public string Email {
            get { return email; }
            set {
                if (email == value) return;
                email = value;
                OnPropertyChanged("Email");
            }
        }

        /// <summary>
        /// EmailNotificacaoPagamentos is a separate column from Email and may hold a different
        /// address or be null.
        /// </summary>
        [Column]
        public string EmailNotificacaoPagamentos {
            get { return emailNotificacaoPagamentos; }
            set {
                if (emailNotificacaoPagamentos == value) return;
                emailNotificacaoPagamentos = value;
                OnPropertyChanged("EmailNotificacaoPagamentos");
            }
        }

        [Column]
        public string Fax {
            get { return fax; }
            set {
                if (fax == value) return;
                fax = value;
                OnPropertyChanged("Fax");
            }
        }

        /// <summary>
        /// IdContaCliente and IdContaFornecedor are nullable and independent of IsCliente and
        /// IsFornecedor. A customer with no customer account still saves.
        /// </summary>
        [Column]
        public int? IdContaCliente {
            get { return idContaCliente; }
            set {
                if (idContaCliente == value) return;
                idContaCliente = value;
                OnPropertyChanged("IdContaCliente");
            }
        }

        [Column]
        public int? IdContaFornecedor {
            get { return idContaFornecedor; }
            set {
                if (idContaFornecedor == value) return;
                idContaFornecedor = value;
                OnPropertyChanged("IdContaFornecedor");
            }
        }

        /// <summary>
        /// Unlike the other reference ids here, this one is a non-nullable int, so an unset
        /// municipality is written as 0 rather than NULL.
        /// </summary>
        [Column]
        public int IdMunicipio {
            get { return idMunicipio; }
            set {
                if (idMunicipio == value) return;
                idMunicipio = value;
                OnPropertyChanged("IdMunicipio");
            }
        }

        [Column]
        public string InscricaoEstadual {
            get { return inscricaoEstadual; }
            set {
                if (inscricaoEstadual == value) return;
                inscricaoEstadual = value;
                OnPropertyChanged("InscricaoEstadual");
            }
        }

        [Column]
        public string InscricaoMunicipal {
            get { return inscricaoMunicipal; }
            set {
                if (inscricaoMunicipal == value) return;
                inscricaoMunicipal = value;
                OnPropertyChanged("InscricaoMunicipal");
            }
        }

        /// <summary>
        /// IsCliente and IsFornecedor are separate flags, not one choice. With true and true the
        /// party is both, and this class also allows false and false.
        /// </summary>
        [Column]
        public bool IsCliente {
            get { return isCliente; }
            set {
                if (isCliente == value) return;
                isCliente = value;
                OnPropertyChanged("IsCliente");
            }
        }

        [Column]
        public bool IsFornecedor {
            get { return isFornecedor; }
            set {
                if (isFornecedor == value) return;
                isFornecedor = value;
                OnPropertyChanged("IsFornecedor");
            }
        }

        [Column]
        public bool Juridica {
            get { return juridica; }
            set {
                if (juridica == value) return;
                juridica = value;
                OnPropertyChanged("Juridica");
            }
        }

        [Column]
        public string Logradouro {
            get { return logradouro; }
            set {
                if (logradouro == value) return;
                logradouro = value;
                OnPropertyChanged("Logradouro");
            }
        }

        [Column]
        public string Nome {
            get { return nome; }
            set {
                if (nome == value) return;
                nome = value;
                OnPropertyChanged("Nome");
            }
        }

        [Column]
        public string NomeFantasia {
            get { return nomeFantasia; }
            set {
                if (nomeFantasia == value) return;
                nomeFantasia = value;
                OnPropertyChanged("NomeFantasia");
            }
        }

        [Column]
        public string Numero {
            get { return numero; }
            set {
                if (numero == value) return;
                numero = value;
                OnPropertyChanged("Numero");
            }
        }

        [Column]
        public string Rg {
            get { return rg; }
            set {
                if (rg == value) return;
                rg = value;
                OnPropertyChanged("Rg");
            }
        }

        /// <summary>
        /// Telefone, Telefone1 and Telefone2 are three independent columns; none is required and no
        /// order among them is kept.
        /// </summary>
        [Column]
        public string Telefone {
            get { return telefone; }
            set {
                if (telefone == value) return;
                telefone = value;
                OnPropertyChanged("Telefone");
            }
        }

        [Column]
        public string Telefone1 {
            get { return telefone1; }
            set {
                if (telefone1 == value) return;
                telefone1 = value;
                OnPropertyChanged("Telefone1");
            }
        }

        [Column]
        public string Telefone2 {
            get { return telefone2; }
            set {
                if (telefone2 == value) return;
                telefone2 = value;
                OnPropertyChanged("Telefone2");
            }
        }

        /// <summary>
        /// Free text stored as set; the values it may take are not checked here.
        /// </summary>
        [Column]
        public string FormaDeLancamentoDosRebates {
            get { return formaDeLancamentoDosRebates; }
            set {
                if (formaDeLancamentoDosRebates == value) return;
                formaDeLancamentoDosRebates = value;
                OnPropertyChanged("FormaDeLancamentoDosRebates");
            }
        }

        /// <summary>
        /// Decimal equality ignores scale, so assigning 2.50m when 2.5m is held counts as no change
        /// and notifies nothing. Neither rebate percentage gets a range or sign check.
        /// </summary>
        [Column]
        public decimal PercentagemDeRebateMateriais {
            get { return percentagemDeRebateMateriais; }
            set {
                if (percentagemDeRebateMateriais == value) return;
                percentagemDeRebateMateriais = value;
                OnPropertyChanged("PercentagemDeRebateMateriais");
            }
        }

        [Column]
        public decimal PercentagemDeRebateServicos {
            get { return percentagemDeRebateServicos; }
            set {
                if (percentagemDeRebateServicos == value) return;
                percentagemDeRebateServicos = value;
                OnPropertyChanged("PercentagemDeRebateServicos");
            }
        }

        /// <summary>
        /// Nullable, so a party without a service invoice model stores NULL.
        /// </summary>
        [Column]
        public int? IdModeloNFServicos {
            get { return idModeloNFServicos; }
            set {
                if (idModeloNFServicos == value) return;
                idModeloNFServicos = value;
                OnPropertyChanged("IdModeloNFServicos");
            }
        }

        /// <summary>
        /// Non-nullable decimal, so an unset fee is stored as 0 rather than NULL, with no range
        /// check.
        /// </summary>
        [Column]
        public decimal TaxaDeAdministracao {
            get { return taxaDeAdministracao; }
            set {
                if (taxaDeAdministracao == value) return;
                taxaDeAdministracao = value;
                OnPropertyChanged("TaxaDeAdministracao");
            }
        }

        /// <summary>
        /// Free text, compared by content, so values that differ only in case count as a change.
        /// </summary>
        [Column]
        public string FormaDeCobranca {
            get { return formaDeCobranca; }
            set {
                if (formaDeCobranca == value) return;
                formaDeCobranca = value;
                OnPropertyChanged("FormaDeCobranca");
            }
        }

        /// <summary>
        /// Nullable like the other account and business-unit links here, so a party saved without
        /// them stores NULL.
        /// </summary>
        [Column]
        public int? IdContaDeReceita {
            get { return idContaDeReceita; }
            set {
                if (idContaDeReceita == value) return;
                idContaDeReceita = value;
                OnPropertyChanged("IdContaDeReceita");
            }
        }

        [Column]
        public int? IdUnidadeDeNegocio {
            get { return idUnidadeDeNegocio; }
            set {
                if (idUnidadeDeNegocio == value) return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }
    }
}
