/*
 * Holds one company's editable data and its addresses for data binding. Most setters skip a value
 * equal to the current one; when the value changes, they raise PropertyChanged for the property
 * itself and for each computed property that reads it. Natureza drives IsFisica and IsJuridica,
 * and IsFisica in turn chooses the label and mask shown for CnpjCpf. The static Copy methods push
 * values into an existing object through its setters, so anything bound to the target sees each
 * change; the company Copy reuses the target's own address objects when their Id matches. Valida
 * collects every rule failure and then throws a single exception listing them all.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Domain.type;
using RENRAVO.Infra.TypeExtension;
using Domain.entity;
using Domain.service;

namespace Domain.bo
{
    public class EmpresaBO : BusinessObjectBase
    {
        private int id;

        public int Id
        {
            get { return id; }
            set
            {
                // Returns early when the value is unchanged. Otherwise it also raises Caption,
                // because Caption includes the Id.
                if (id == value) return;
                id = value;
                OnPropertyChanged("Caption");
                OnPropertyChanged("Id");
            }
        }

        private byte[] timeStamp;

        public byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                // No equality check, so every assignment raises the event, even when the same
                // array is assigned again.
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private string nome;

        public string Nome
        {
            get { return nome; }
            set
            {
                // The ordinal comparison is case-sensitive, so changing "abc" to "ABC" counts as a
                // change and raises the event.
                if (string.Equals(nome, value, StringComparison.Ordinal)) return;
                nome = value;
                OnPropertyChanged("Caption");
                OnPropertyChanged("Nome");
            }
        }

        private string natureza;

        public string Natureza
        {
            get { return natureza; }
            set
            {
                if (string.Equals(natureza, value, StringComparison.Ordinal)) return;
                natureza = value;
                OnPropertyChanged("Natureza");
                // The two flags come only from the exact uppercase strings "FISICA" and
                // "JURIDICA". Any other value, including null or "fisica", sets both flags to
                // false.
                this.IsFisica = natureza == "FISICA";
                this.IsJuridica = natureza == "JURIDICA";
            }
        }

        private string cnpjCpf;

        public string CnpjCpf
        {
            get { return cnpjCpf; }
            set
            {
                if (string.Equals(cnpjCpf, value, StringComparison.Ordinal)) return;
                cnpjCpf = value;
                // Raises both computed views of the document number, so the labelled and
                // digits-only forms refresh together.
                OnPropertyChanged("CnpjCpfComRotulo");
                OnPropertyChanged("CnpjApenasNumeros");
                OnPropertyChanged("CnpjCpf");
            }
        }

        private bool ativa;

        public bool Ativa
        {
            get { return ativa; }
            set
            {
                if (ativa == value) return;
                ativa = value;
                // Situacao is computed from Ativa, so it must be raised here for bound displays to
                // update.
                OnPropertyChanged("Situacao");
                OnPropertyChanged("Ativa");
            }
        }

        private string razaoSocial;

        public string RazaoSocial
        {
            get { return razaoSocial; }
            set
            {
                if (string.Equals(razaoSocial, value, StringComparison.Ordinal)) return;
                razaoSocial = value;
                OnPropertyChanged("RazaoSocial");
            }
        }

        private byte[] logotipo;

        public byte[] Logotipo
        {
            get { return logotipo; }
            set
            {
                // Like TimeStamp, this setter stores the array reference and always raises the
                // event.
                logotipo = value;
                OnPropertyChanged("Logotipo");
            }
        }

        private string serieNFServicos;

        public string SerieNFServicos
        {
            get { return serieNFServicos; }
            set
            {
                if (string.Equals(serieNFServicos, value, StringComparison.Ordinal)) return;
                serieNFServicos = value;
                OnPropertyChanged("SerieNFServicos");
            }
        }

        private string municipioNFe;

        public string MunicipioNFe
        {
            get { return municipioNFe; }
            set
            {
                if (string.Equals(municipioNFe, value, StringComparison.Ordinal)) return;
                municipioNFe = value;
                OnPropertyChanged("MunicipioNFe");
            }
        }

        private string optanteSimplesNacional;

        public string OptanteSimplesNacional
        {
            get { return optanteSimplesNacional; }
            set
            {
                if (string.Equals(optanteSimplesNacional, value, StringComparison.Ordinal)) return;
                optanteSimplesNacional = value;
                OnPropertyChanged("OptanteSimplesNacional");
            }
        }

        private int? idNaturezaTributacaoMunicipal;

        public int? IdNaturezaTributacaoMunicipal
        {
            get { return idNaturezaTributacaoMunicipal; }
            set
            {
                // Nullable.Equals treats null and null as equal, so clearing an already empty
                // value raises nothing.
                if (Nullable.Equals(idNaturezaTributacaoMunicipal, value)) return;
                idNaturezaTributacaoMunicipal = value;
                OnPropertyChanged("IdNaturezaTributacaoMunicipal");
            }
        }

        private int? idRegimeTributacaoMunicipal;

        public int? IdRegimeTributacaoMunicipal
        {
            get { return idRegimeTributacaoMunicipal; }
            set
            {
                if (Nullable.Equals(idRegimeTributacaoMunicipal, value)) return;
                idRegimeTributacaoMunicipal = value;
                OnPropertyChanged("IdRegimeTributacaoMunicipal");
            }
        }

        private string incentivadorCultural;

        public string IncentivadorCultural
        {
            get { return incentivadorCultural; }
            set
            {
                if (string.Equals(incentivadorCultural, value, StringComparison.Ordinal)) return;
                incentivadorCultural = value;
                OnPropertyChanged("IncentivadorCultural");
            }
        }

        private string numeroCertificadoNFSe;

        public string NumeroCertificadoNFSe
        {
            get { return numeroCertificadoNFSe; }
            set
            {
                if (string.Equals(numeroCertificadoNFSe, value, StringComparison.Ordinal)) return;
                numeroCertificadoNFSe = value;
                OnPropertyChanged("NumeroCertificadoNFSe");
            }
        }

        private string atividadePrincipal;

        public string AtividadePrincipal
        {
            get { return atividadePrincipal; }
            set
            {
                if (string.Equals(atividadePrincipal, value, StringComparison.Ordinal)) return;
                atividadePrincipal = value;
                OnPropertyChanged("AtividadePrincipal");
            }
        }

        private string telefone;

        public string Telefone
        {
            get { return telefone; }
            set
            {
                if (string.Equals(telefone, value, StringComparison.Ordinal)) return;
                telefone = value;
                OnPropertyChanged("Telefone");
            }
        }

        private string email;

        public string Email
        {
            get { return email; }
            set
            {
                if (string.Equals(email, value, StringComparison.Ordinal)) return;
                email = value;
                OnPropertyChanged("Email");
            }
        }


        public string Caption
        {
            // "#00" pads to at least two digits: Nome "Loja" with Id 7 gives "Loja - 07", and Id
            // 123 gives "Loja - 123".
            get { return string.Format("{0} - {1}", Nome, Id.ToString("#00")); }
        }

        public string Situacao
        {
            get
            {
                if (!this.Ativa)
                    return "INATIVA";
                return "ATIVA";
            }
            set
            {
                // Only the exact string "ATIVA" makes the company active; any other text, null
                // included, sets Ativa to false.
                this.Ativa = value == "ATIVA";
                // The Ativa setter already raises Situacao when Ativa changes, so this line makes
                // a bound view refresh even when the value did not change.
                this.OnPropertyChanged("Situacao");
            }
        }

        private bool isFisica;

        public bool IsFisica
        {
            get { return isFisica; }
            set
            {
                if (isFisica == value) return;
                isFisica = value;
                // IsFisica decides both the label and the mask of the number, so both computed
                // properties are raised here.
                this.OnPropertyChanged("CnpjCpfComRotulo");
                this.OnPropertyChanged("CnpjCpfMask");
                this.OnPropertyChanged("IsFisica");
            }
        }

        private bool isJuridica;

        public bool IsJuridica
        {
            get { return isJuridica; }
            set
            {
                if (isJuridica == value) return;
                isJuridica = value;
                // Nothing computed reads IsJuridica, so only its own name is raised.
                this.OnPropertyChanged("IsJuridica");
            }
        }

        public string CnpjCpfComRotulo
        {
            get
            {
                // A null or empty number yields an empty string instead of a bare label.
                if (string.IsNullOrEmpty(CnpjCpf))
                    return string.Empty;

                // The label depends only on IsFisica, so a company with both flags false is
                // labelled "CNPJ".
                var rotulo = IsFisica ? "CPF" : "CNPJ";
                return string.Format("{0} {1}", rotulo, this.CnpjCpf);
            }
        }

        public string CnpjApenasNumeros
        {
            get
            {
                if (this.CnpjCpf == null)
                    return null;
                // Removes only dots, slashes and hyphens, so "12.345.678/0001-90" becomes
                // "12345678000190". Spaces and other characters are kept.
                return this.CnpjCpf.Replace(".", "").Replace("/", "").Replace("-", "");
            }
        }

        private string siglaDoEstado;

        public string SiglaDoEstado
        {
            get { return siglaDoEstado; }
            set
            {
                if (string.Equals(siglaDoEstado, value, StringComparison.Ordinal)) return;
                siglaDoEstado = value;
                OnPropertyChanged("SiglaDoEstado");
            }
        }

        private ExtendedBindingList<EmpresaBO.Endereco> enderecos;

        public ExtendedBindingList<EmpresaBO.Endereco> Enderecos
        {
            get { return enderecos; }
            set
            {
                // Compares list references only. Adding items to the current list or changing them
                // raises nothing here, so EnderecoDaSede is announced only when the whole list is
                // replaced.
                if (enderecos == value) return;
                enderecos = value;
                OnPropertyChanged("EnderecoDaSede");
                OnPropertyChanged("Enderecos");
            }
        }

        public EmpresaBO.Endereco EnderecoDaSede
        {
            get
            {
                // Requires Enderecos to be set. Returns the first address flagged IsSede in list
                // order, or null when none is flagged.
                return this.Enderecos.Where(endereco => endereco.IsSede).FirstOrDefault();
            }
        }

        private bool isChecked;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public string CnpjCpfMask
        {
            get
            {
                // The mask follows IsFisica alone, so it agrees with the label chosen in
                // CnpjCpfComRotulo.
                if (this.IsFisica)
                    return "000,000,000-00";

                return "00,000,000/0000-00";
            }
        }

        private List<int> idsUsuariosAutorizados;

        public List<int> IdsUsuariosAutorizados
        {
            get { return idsUsuariosAutorizados; }
            set
            {
                // Reference comparison, like Enderecos. Changing items inside the current list
                // raises no event.
                if (idsUsuariosAutorizados == value) return;
                idsUsuariosAutorizados = value;
                OnPropertyChanged("IdsUsuariosAutorizados");
            }
        }
        /// <summary>
        /// A single address of the company. It raises its own PropertyChanged events and shares the
        /// same change-notification pattern as the outer class.
        /// </summary>
        public class Endereco : INotifyPropertyChanged
        {
            private EnderecoDeEmpresa enderecoEntity;

            /// <summary>
            /// Left out of data contract serialization, and the Copy method below does not copy it
            /// either, so it stays on whichever instance first received it.
            /// </summary>
            [IgnoreDataMember]
            public EnderecoDeEmpresa EnderecoEntity
            {
                get { return enderecoEntity; }
                set
                {
                    if (enderecoEntity == value) return;
                    enderecoEntity = value;
                    this.OnPropertyChanged("EnderecoEntity");
                }
            }

            private int id;

            public int Id
            {
                get { return id; }
                set
                {
                    if (id == value) return;
                    id = value;
                    OnPropertyChanged("Id");
                }
            }

            private byte[] timeStamp;

            public byte[] TimeStamp
            {
                get { return timeStamp; }
                set
                {
                    timeStamp = value;
                    OnPropertyChanged("TimeStamp");
                }
            }

            private int idEmpresa;

            public int IdEmpresa
            {
                get { return idEmpresa; }
                set
                {
                    if (idEmpresa == value) return;
                    idEmpresa = value;
                    OnPropertyChanged("IdEmpresa");
                }
            }

            private string logradouro;

            public string Logradouro
            {
                get { return logradouro; }
                set
                {
                    if (string.Equals(logradouro, value, StringComparison.Ordinal)) return;
                    logradouro = value;
                    // Each of the four street parts feeds all three composite address strings, so
                    // each of those setters raises all three.
                    OnPropertyChanged("EnderecoCompleto");
                    OnPropertyChanged("EnderecoComMunicipioEEstado");
                    OnPropertyChanged("EnderecoComMunicipioEstadoECep");
                    OnPropertyChanged("Logradouro");
                }
            }

            private string numero;

            public string Numero
            {
                get { return numero; }
                set
                {
                    if (string.Equals(numero, value, StringComparison.Ordinal)) return;
                    numero = value;
                    OnPropertyChanged("EnderecoCompleto");
                    OnPropertyChanged("EnderecoComMunicipioEEstado");
                    OnPropertyChanged("EnderecoComMunicipioEstadoECep");
                    OnPropertyChanged("Numero");
                }
            }

            private string complemento;

            public string Complemento
            {
                get { return complemento; }
                set
                {
                    if (string.Equals(complemento, value, StringComparison.Ordinal)) return;
                    complemento = value;
                    OnPropertyChanged("EnderecoCompleto");
                    OnPropertyChanged("EnderecoComMunicipioEEstado");
                    OnPropertyChanged("EnderecoComMunicipioEstadoECep");
                    OnPropertyChanged("Complemento");
                }
            }

            private string bairro;

            public string Bairro
            {
                get { return bairro; }
                set
                {
                    if (string.Equals(bairro, value, StringComparison.Ordinal)) return;
                    bairro = value;
                    OnPropertyChanged("EnderecoCompleto");
                    OnPropertyChanged("EnderecoComMunicipioEEstado");
                    OnPropertyChanged("EnderecoComMunicipioEstadoECep");
                    OnPropertyChanged("Bairro");
                }
            }

            private string cep;

            public string Cep
            {
                get { return cep; }
                set
                {
                    if (string.Equals(cep, value, StringComparison.Ordinal)) return;
                    cep = value;
                    // Cep appears only in the longest composite, so it raises just that one.
                    OnPropertyChanged("EnderecoComMunicipioEstadoECep");
                    OnPropertyChanged("Cep");
                }
            }

            private bool isCorrespondencia;

            public bool IsCorrespondencia
            {
                get { return isCorrespondencia; }
                set
                {
                    if (isCorrespondencia == value) return;
                    isCorrespondencia = value;
                    OnPropertyChanged("IsCorrespondencia");
                }
            }

            private bool isEntrega;

            public bool IsEntrega
            {
                get { return isEntrega; }
                set
                {
                    if (isEntrega == value) return;
                    isEntrega = value;
                    OnPropertyChanged("IsEntrega");
                }
            }

            private bool isCobranca;

            public bool IsCobranca
            {
                get { return isCobranca; }
                set
                {
                    if (isCobranca == value) return;
                    isCobranca = value;
                    OnPropertyChanged("IsCobranca");
                }
            }

            private bool isFaturamento;

            public bool IsFaturamento
            {
                get { return isFaturamento; }
                set
                {
                    if (isFaturamento == value) return;
                    isFaturamento = value;
                    OnPropertyChanged("IsFaturamento");
                }
            }

            private string inscricaoEstadual;

            public string InscricaoEstadual
            {
                get { return inscricaoEstadual; }
                set
                {
                    if (string.Equals(inscricaoEstadual, value, StringComparison.Ordinal)) return;
                    inscricaoEstadual = value;
                    OnPropertyChanged("InscricaoEstadualApenasNumeros");
                    OnPropertyChanged("InscricaoEstadual");
                }
            }

            private string roteiro;

            public string Roteiro
            {
                get { return roteiro; }
                set
                {
                    if (string.Equals(roteiro, value, StringComparison.Ordinal)) return;
                    roteiro = value;
                    OnPropertyChanged("Roteiro");
                }
            }

            private bool isSede;

            public bool IsSede
            {
                get { return isSede; }
                set
                {
                    if (isSede == value) return;
                    isSede = value;
                    OnPropertyChanged("IsSede");
                }
            }

            private int idMunicipio;

            public int IdMunicipio
            {
                get { return idMunicipio; }
                set
                {
                    if (idMunicipio == value) return;
                    idMunicipio = value;
                    OnPropertyChanged("IdMunicipio");
                }
            }

            private string nomeDoMunicipio;

            public string NomeDoMunicipio
            {
                get { return nomeDoMunicipio; }
                set
                {
                    if (string.Equals(nomeDoMunicipio, value, StringComparison.Ordinal)) return;
                    nomeDoMunicipio = value;
                    OnPropertyChanged("NomeDoMunicipio");
                }
            }

            private string siglaDoEstado;

            public string SiglaDoEstado
            {
                get { return siglaDoEstado; }
                set
                {
                    if (string.Equals(siglaDoEstado, value, StringComparison.Ordinal)) return;
                    siglaDoEstado = value;
                    OnPropertyChanged("SiglaDoEstado");
                }
            }

            private string codigoIbgeDoMunicipio;

            public string CodigoIbgeDoMunicipio
            {
                get { return codigoIbgeDoMunicipio; }
                set
                {
                    if (string.Equals(codigoIbgeDoMunicipio, value, StringComparison.Ordinal)) return;
                    codigoIbgeDoMunicipio = value;
                    OnPropertyChanged("CodigoIbgeDoMunicipio");
                }
            }

            private string nomeDoMunicipioESiglaDoEstado;

            public string NomeDoMunicipioESiglaDoEstado
            {
                get { return nomeDoMunicipioESiglaDoEstado; }
                set
                {
                    if (string.Equals(nomeDoMunicipioESiglaDoEstado, value, StringComparison.Ordinal)) return;
                    nomeDoMunicipioESiglaDoEstado = value;
                    // This single preformatted text is what the composites use for city and state.
                    // NomeDoMunicipio and SiglaDoEstado are not read by them.
                    OnPropertyChanged("EnderecoComMunicipioEEstado");
                    OnPropertyChanged("EnderecoComMunicipioEstadoECep");
                    OnPropertyChanged("NomeDoMunicipioESiglaDoEstado");
                }
            }

            public string EnderecoCompleto
            {
                get
                {
                    // Each part is added only when it is non-null and not blank, but it is
                    // appended untrimmed. Logradouro "Rua A", Numero "10", no Complemento and
                    // Bairro "Centro" give "Rua A, 10 - Centro". With no Logradouro, the result
                    // starts with ", 10".
                    var result = string.Empty;
                    if (Logradouro != null && Logradouro.Trim().Length > 0)
                        result += Logradouro;
                    if (Numero != null && Numero.Trim().Length > 0)
                        result += ", " + Numero;
                    if (Complemento != null && Complemento.Trim().Length > 0)
                        result += " - " + Complemento;
                    if (Bairro != null && Bairro.Trim().Length > 0)
                        result += " - " + Bairro;
                    return result;
                }
            }

            public string EnderecoComMunicipioEEstado
            {
                get
                {
                    // The separator is always written, so an empty address still yields " - "
                    // followed by the city text.
                    return string.Format("{0} - {1}", EnderecoCompleto, NomeDoMunicipioESiglaDoEstado);
                }
            }

            public string EnderecoComMunicipioEstadoECep
            {
                get
                {
                    return string.Format("{0} - {1} - {2}", EnderecoCompleto, NomeDoMunicipioESiglaDoEstado, Cep);
                }
            }

            public string InscricaoEstadualApenasNumeros
            {
                get
                {
                    if (this.InscricaoEstadual == null)
                        return null;
                    // Strips the same three separators as CnpjApenasNumeros, giving a null result
                    // for a null input.
                    return this.InscricaoEstadual.Replace(".", "").Replace("/", "").Replace("-", "");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public virtual void OnPropertyChanged(string propertyName)
            {
                // Copying the delegate to a local first means a handler removed between the null
                // check and the call cannot make the call fail.
                var handler = this.PropertyChanged;
                if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
            }


            /// <summary>
            /// Copies every field except EnderecoEntity from endereco1 into endereco2 through the
            /// setters, so the target raises events only for values that differ. The TimeStamp
            /// array is shared by reference, not duplicated.
            /// </summary>
            public static void Copy(EmpresaBO.Endereco endereco1, EmpresaBO.Endereco endereco2)
            {
                endereco2.Bairro = endereco1.Bairro;
                endereco2.Cep = endereco1.Cep;
                endereco2.CodigoIbgeDoMunicipio = endereco1.CodigoIbgeDoMunicipio;
                endereco2.Complemento = endereco1.Complemento;
                endereco2.Id = endereco1.Id;
                endereco2.IdEmpresa = endereco1.IdEmpresa;
                endereco2.IdMunicipio = endereco1.IdMunicipio;
                endereco2.InscricaoEstadual = endereco1.InscricaoEstadual;
                endereco2.IsCobranca = endereco1.IsCobranca;
                endereco2.IsCorrespondencia = endereco1.IsCorrespondencia;
                endereco2.IsEntrega = endereco1.IsEntrega;
                endereco2.IsFaturamento = endereco1.IsFaturamento;
                endereco2.IsSede = endereco1.IsSede;
                endereco2.Logradouro = endereco1.Logradouro;
                endereco2.NomeDoMunicipio = endereco1.NomeDoMunicipio;
                endereco2.NomeDoMunicipioESiglaDoEstado = endereco1.NomeDoMunicipioESiglaDoEstado;
                endereco2.Numero = endereco1.Numero;
                endereco2.Roteiro = endereco1.Roteiro;
                endereco2.SiglaDoEstado = endereco1.SiglaDoEstado;
                endereco2.TimeStamp = endereco1.TimeStamp;
            }

            /// <summary>
            /// The new instance starts with no EnderecoEntity and no subscribers; all other values
            /// come from Copy.
            /// </summary>
            public EmpresaBO.Endereco Clone()
            {
                var novo = new EmpresaBO.Endereco();
                EmpresaBO.Endereco.Copy(this, novo);
                return novo;
            }
        }


        public static void Copy(EmpresaBO empresa1, EmpresaBO empresa2)
        {
            // Copies into empresa2 through its setters so bound views of the target refresh.
            // empresa2.Enderecos must already be set, because it is read below.
            empresa2.Ativa = empresa1.Ativa;
            empresa2.AtividadePrincipal = empresa1.AtividadePrincipal;
            empresa2.CnpjCpf = empresa1.CnpjCpf;
            empresa2.Email = empresa1.Email;
            empresa2.Id = empresa1.Id;
            empresa2.IdNaturezaTributacaoMunicipal = empresa1.IdNaturezaTributacaoMunicipal;
            empresa2.IdRegimeTributacaoMunicipal = empresa1.IdRegimeTributacaoMunicipal;
            empresa2.IncentivadorCultural = empresa1.IncentivadorCultural;
            empresa2.IsChecked = empresa1.IsChecked;
            // The flags are copied before Natureza. If the target's Natureza then changes, its
            // setter derives the flags again from the string; if it is already equal, the copied
            // flags stay.
            empresa2.IsFisica = empresa1.IsFisica;
            empresa2.IsJuridica = empresa1.IsJuridica;
            empresa2.Logotipo = empresa1.Logotipo;
            empresa2.MunicipioNFe = empresa1.MunicipioNFe;
            empresa2.Natureza = empresa1.natureza;
            empresa2.Nome = empresa1.Nome;
            empresa2.NumeroCertificadoNFSe = empresa1.NumeroCertificadoNFSe;
            empresa2.OptanteSimplesNacional = empresa1.OptanteSimplesNacional;
            empresa2.RazaoSocial = empresa1.RazaoSocial;
            empresa2.SerieNFServicos = empresa1.SerieNFServicos;
            empresa2.SiglaDoEstado = empresa1.SiglaDoEstado;
            // Ativa was already copied above, so this assignment only makes the Situacao event
            // fire again.
            empresa2.Situacao = empresa1.Situacao;
            empresa2.Telefone = empresa1.Telefone;
            empresa2.TimeStamp = empresa1.TimeStamp;
            // Indexes the target's current addresses by Id. Two of them sharing an Id make
            // ToDictionary throw an ArgumentException before anything is cleared.
            var enderecosAntigos = empresa2.Enderecos.ToDictionary(e => e.Id);
            // The list is emptied and rebuilt in the source's order. Target addresses whose Id is
            // absent from the source are dropped.
            empresa2.Enderecos.ClearAll();
            foreach (var endereco in empresa1.Enderecos)
            {
                // An address whose Id is not in the target is added as a copy of the source's
                // instance, so the two companies never hold the same object.
                if (!enderecosAntigos.ContainsKey(endereco.Id))
                {
                    empresa2.Enderecos.Add(endereco.Clone());
                }
                else
                {
                    // Reuses the target's instance, so its EnderecoEntity and any subscribers are
                    // kept, then overwrites its values from the source. If the source repeats an
                    // Id, the same instance is added twice.
                    var enderecoAntigo = enderecosAntigos[endereco.Id];
                    empresa2.Enderecos.Add(enderecoAntigo);
                    EmpresaBO.Endereco.Copy(endereco, enderecoAntigo);
                }
            }
            // The list is shared by reference, so later edits to it through either company show in
            // both.
            empresa2.IdsUsuariosAutorizados = empresa1.IdsUsuariosAutorizados;
        }

        public EmpresaBO Clone()
        {
            var novo = new EmpresaBO();
            // Copy reads the target's address list, so it must exist first. Because it is empty,
            // every source address is cloned rather than reused.
            novo.Enderecos = new ExtendedBindingList<Endereco>();
            EmpresaBO.Copy(this, novo);
            return novo;
        }

        public void Valida()
        {
            // Messages are gathered so a single exception can report every failed rule at once.
            StringBuilder erros = new StringBuilder();

            // The Trim check also rejects names that contain only whitespace, which IsNullOrEmpty
            // alone would allow.
            if (String.IsNullOrEmpty(this.RazaoSocial) || this.RazaoSocial.Trim().Length == 0)
            {
                erros.AppendLine("Razão social não informada!");
            }

            if (String.IsNullOrEmpty(this.Nome) || this.Nome.Trim().Length == 0)
            {
                erros.AppendLine("Nome fantasia não informado!");
            }

            // Relies on the Unformatted extension to reduce the number to its content before
            // checking for emptiness.
            if (this.CnpjCpf.Unformatted().Trim().Length == 0)
            {
                erros.AppendLine("CNPJ/CPF não informado!");
            }

            // The CPF check runs only for IsFisica and the CNPJ check only for IsJuridica. When
            // Natureza is neither value, the number's digits are never checked.
            if (this.IsFisica)
            {
                // CPF INFORMADO

                string _cpf = this.CnpjCpf;
                var cpfSemPontos = _cpf.Unformatted().Trim();

                // Se o CPF não foi informado, não faz esta validação
                if (cpfSemPontos.Length > 0)
                {
                    // The validator receives the number as entered, with its formatting, not the
                    // stripped copy.
                    bool validado = ValidadorDeCpf.Valida(_cpf);

                    if (!validado)
                    {
                        erros.AppendLine("CPF incorreto!");
                    }
                }
            }

            if (this.IsJuridica)
            {
                // CNPJ INFORMADO

                string _cnpj = this.CnpjCpf;
                var cnpjSemPontos = _cnpj.Unformatted().Trim();

                // Se o CNPJ não foi informado, não faz esta validação
                if (cnpjSemPontos.Length > 0)
                {
                    bool validado = ValidadorDeCnpj.Valida(_cnpj);

                    if ( !validado )
                    {
                        erros.AppendLine("CNPJ incorreto!");
                    }
                }
            }

            // E-mail is optional; it is checked only when some text is present.
            if (!String.IsNullOrEmpty(this.Email))
            {
                bool validado = ValidadorDeEmail.Valida(this.Email);
                if ( !validado )
                {
                    erros.AppendLine("E-mail inválido!");
                }
            }

            // Removes parentheses and hyphens and trims, but inner spaces still count. "(11)
            // 9876-5432" becomes "11 98765432", which is 11 characters and passes, while
            // "(11)98765432" becomes "1198765432", only 10 characters, and is reported. An empty
            // result is allowed.
            if (this.Telefone != null && this.Telefone.Replace("(", "").Replace(")", "").Replace("-", "").Trim().Length != 0 && this.Telefone.Replace("(", "").Replace(")", "").Replace("-", "").Trim().Length < 11)
            {
                erros.AppendLine("Telefone incompleto!");
            }

            // More than one headquarters address is an error, while having none is accepted.
            int qtdSede = Enderecos.Count(c => c.IsSede);
            if (qtdSede > 1)
                erros.AppendLine("Apenas um endereço de sede pode ser informado!");

            // The answer is required when a service invoice series is set or MunicipioNFe differs
            // from "Não se aplica". A null MunicipioNFe also differs, so the field is then
            // required.
            bool validaOptanteSimplesNacional = !String.IsNullOrEmpty(this.SerieNFServicos) || this.MunicipioNFe != "Não se aplica";

            if (validaOptanteSimplesNacional && String.IsNullOrEmpty(this.OptanteSimplesNacional))
            {
                erros.AppendLine("Informe se a empresa é optante pelo Simples Nacional!");
            }

            // Same condition as the Simples Nacional check, applied to the cultural incentive
            // answer.
            bool validaIncentivadorCultural = !String.IsNullOrEmpty(this.SerieNFServicos) || this.MunicipioNFe != "Não se aplica";

            if (validaIncentivadorCultural && String.IsNullOrEmpty(this.IncentivadorCultural))
            {
                erros.AppendLine("Informe se a empresa participa do programa de incentivo à cultura!");
            }

            if (erros.Length > 0)
            {
                // Every message ends with a line break, so callers receive one line per failed
                // rule in the exception message.
                throw new System.Exception(erros.ToString());
            }
        }
    }
}
