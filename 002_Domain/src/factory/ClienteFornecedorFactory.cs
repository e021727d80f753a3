/*
 * Creates ClienteFornecedorBO objects from several sources: a municipality alone, a CNPJ plus a
 * municipality, an NF-e emitter or recipient block in any of the nfe200, nfe310 and nfe400
 * schemas, or an emitter DTO plus an accounting account. It also builds a ContaCorrente from a
 * Banco. Every ClienteFornecedorBO it returns is active, has FormaDeCobranca "Não especificado"
 * and starts with empty category and bank-account lists. Only the first two overloads check
 * municipio for null and throw a descriptive exception. The others read municipio.Id directly and
 * so fail with a NullReferenceException when it is null.
 */
using Domain.bo;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;
using nfe200;
using nfe310;
using nfe400;

namespace Domain.factory {
    /// <summary>
    /// Stateless: each method builds a fresh object, and the NF-e overloads also create their own
    /// FormatadorDeTelefone.
    /// </summary>
    public class ClienteFornecedorFactory
    {
        /// <summary>
        /// Minimal blank record, defaulting to a legal entity. Municipio is set here but
        /// IdMunicipio is not, unlike the NF-e and DTO overloads.
        /// </summary>
        public ClienteFornecedorBO Cria(MunicipioBO municipio)
        {
            var clienteFornecedor = new ClienteFornecedorBO();

            // The null check comes before any field is filled, so a missing municipality never
            // yields a half-built record.
            if (municipio == null)
                throw new System.Exception("Município inexistente!");

            clienteFornecedor.Juridica = true;
            clienteFornecedor.Ativo = true;
            clienteFornecedor.Municipio = municipio;
            clienteFornecedor.FormaDeCobranca = "Não especificado";
            clienteFornecedor.IdsCategorias = new System.Collections.Generic.List<int>();
            clienteFornecedor.ContasCorrentes = new System.Collections.Generic.List<ClienteFornecedorBO.ContaCorrente>();

            return clienteFornecedor;
        }

        /// <summary>
        /// Same defaults as the overload above, plus the CNPJ stored exactly as passed, with no
        /// validation or formatting here.
        /// </summary>
        public ClienteFornecedorBO Cria(string cnpj, MunicipioBO municipio)
        {
            var clienteFornecedor = new ClienteFornecedorBO();

            if (municipio == null)
                throw new System.Exception("Município inexistente!");

            clienteFornecedor.Cnpj = cnpj;
            clienteFornecedor.Juridica = true;
            clienteFornecedor.Ativo = true;
            clienteFornecedor.Municipio = municipio;
            clienteFornecedor.FormaDeCobranca = "Não especificado";
            clienteFornecedor.IdsCategorias = new System.Collections.Generic.List<int>();
            clienteFornecedor.ContasCorrentes = new System.Collections.Generic.List<ClienteFornecedorBO.ContaCorrente>();

            return clienteFornecedor;
        }

        /// <summary>
        /// Builds a record from the emitter block of a version 2.00 NF-e. The caller decides
        /// through the two flags whether it counts as a customer, a supplier or both.
        /// </summary>
        public ClienteFornecedorBO Cria(nfe200.TNFeInfNFeEmit emitenteNFe, bool isCliente, bool isFornecedor, MunicipioBO municipio)
        {
            var clienteFornecedor = new ClienteFornecedorBO();

            clienteFornecedor.IsCliente = isCliente;
            clienteFornecedor.IsFornecedor = isFornecedor;
            // ItemElementName says which choice element Item holds. CNPJ makes the record a legal
            // entity and puts Item in Cnpj. Anything else, such as a CPF, makes it a natural
            // person and puts Item in Cpf, so exactly one of the two is filled.
            clienteFornecedor.Juridica = (emitenteNFe.ItemElementName == nfe200.ItemChoiceType2.CNPJ);
            clienteFornecedor.Cnpj = (clienteFornecedor.Juridica ? emitenteNFe.Item : null);
            clienteFornecedor.Cpf = (clienteFornecedor.Juridica ? null : emitenteNFe.Item);
            clienteFornecedor.Nome = emitenteNFe.xNome;
            // xFant is optional in the emitter block; when it is null, the legal name doubles as
            // the trade name.
            clienteFornecedor.NomeFantasia = (emitenteNFe.xFant ?? emitenteNFe.xNome);
            clienteFornecedor.Logradouro = emitenteNFe.enderEmit.xLgr;
            // Número goes through LimitLength(10), and Complemento and Bairro through
            // LimitLength(40). Logradouro and Nome are copied without any limit.
            clienteFornecedor.Numero = emitenteNFe.enderEmit.nro.LimitLength(10);
            clienteFornecedor.Complemento = emitenteNFe.enderEmit.xCpl.LimitLength(40);
            clienteFornecedor.Bairro = emitenteNFe.enderEmit.xBairro.LimitLength(40);
            clienteFornecedor.Cep = emitenteNFe.enderEmit.CEP;
            // The raw phone from the address block is passed through FormatadorDeTelefone.Formata
            // before storage, unlike in CriaFornecedor.
            clienteFornecedor.Telefone = new service.FormatadorDeTelefone().Formata(emitenteNFe.enderEmit.fone);
            clienteFornecedor.Ativo = true;
            clienteFornecedor.InscricaoEstadual = emitenteNFe.IE;
            clienteFornecedor.InscricaoMunicipal = emitenteNFe.IM;
            clienteFornecedor.Municipio = municipio;
            // There is no null guard for municipio in this overload, so a null municipality fails
            // here.
            clienteFornecedor.IdMunicipio = municipio.Id;
            clienteFornecedor.FormaDeCobranca = "Não especificado";
            clienteFornecedor.IdsCategorias = new System.Collections.Generic.List<int>();
            clienteFornecedor.ContasCorrentes = new System.Collections.Generic.List<ClienteFornecedorBO.ContaCorrente>();

            return clienteFornecedor;
        }

        /// <summary>
        /// Same mapping as the nfe200 emitter overload. The schema types differ only by namespace,
        /// so each NF-e version needs its own overload.
        /// </summary>
        public ClienteFornecedorBO Cria(nfe310.TNFeInfNFeEmit emitenteNFe, bool isCliente, bool isFornecedor, MunicipioBO municipio)
        {
            var clienteFornecedor = new ClienteFornecedorBO();

            clienteFornecedor.IsCliente = isCliente;
            clienteFornecedor.IsFornecedor = isFornecedor;
            // Compared against the nfe310 enum; a value from another schema's enum would not
            // match.
            clienteFornecedor.Juridica = (emitenteNFe.ItemElementName == nfe310.ItemChoiceType2.CNPJ);
            clienteFornecedor.Cnpj = (clienteFornecedor.Juridica ? emitenteNFe.Item : null);
            clienteFornecedor.Cpf = (clienteFornecedor.Juridica ? null : emitenteNFe.Item);
            clienteFornecedor.Nome = emitenteNFe.xNome;
            clienteFornecedor.NomeFantasia = (emitenteNFe.xFant ?? emitenteNFe.xNome);
            clienteFornecedor.Logradouro = emitenteNFe.enderEmit.xLgr;
            clienteFornecedor.Numero = emitenteNFe.enderEmit.nro.LimitLength(10);
            clienteFornecedor.Complemento = emitenteNFe.enderEmit.xCpl.LimitLength(40);
            clienteFornecedor.Bairro = emitenteNFe.enderEmit.xBairro.LimitLength(40);
            clienteFornecedor.Cep = emitenteNFe.enderEmit.CEP;
            clienteFornecedor.Telefone = new service.FormatadorDeTelefone().Formata(emitenteNFe.enderEmit.fone);
            clienteFornecedor.Ativo = true;
            clienteFornecedor.InscricaoEstadual = emitenteNFe.IE;
            clienteFornecedor.InscricaoMunicipal = emitenteNFe.IM;
            clienteFornecedor.Municipio = municipio;
            clienteFornecedor.IdMunicipio = municipio.Id;
            clienteFornecedor.FormaDeCobranca = "Não especificado";
            clienteFornecedor.IdsCategorias = new System.Collections.Generic.List<int>();
            clienteFornecedor.ContasCorrentes = new System.Collections.Generic.List<ClienteFornecedorBO.ContaCorrente>();

            return clienteFornecedor;
        }

        /// <summary>
        /// Same mapping again, for the version 4.00 emitter block.
        /// </summary>
        public ClienteFornecedorBO Cria(nfe400.TNFeInfNFeEmit emitenteNFe, bool isCliente, bool isFornecedor, MunicipioBO municipio)
        {
            var clienteFornecedor = new ClienteFornecedorBO();

            clienteFornecedor.IsCliente = isCliente;
            clienteFornecedor.IsFornecedor = isFornecedor;
            clienteFornecedor.Juridica = (emitenteNFe.ItemElementName == nfe400.ItemChoiceType2.CNPJ);
            clienteFornecedor.Cnpj = (clienteFornecedor.Juridica ? emitenteNFe.Item : null);
            clienteFornecedor.Cpf = (clienteFornecedor.Juridica ? null : emitenteNFe.Item);
            clienteFornecedor.Nome = emitenteNFe.xNome;
            clienteFornecedor.NomeFantasia = (emitenteNFe.xFant ?? emitenteNFe.xNome);
            clienteFornecedor.Logradouro = emitenteNFe.enderEmit.xLgr;
            clienteFornecedor.Numero = emitenteNFe.enderEmit.nro.LimitLength(10);
            clienteFornecedor.Complemento = emitenteNFe.enderEmit.xCpl.LimitLength(40);
            clienteFornecedor.Bairro = emitenteNFe.enderEmit.xBairro.LimitLength(40);
            clienteFornecedor.Cep = emitenteNFe.enderEmit.CEP;
            clienteFornecedor.Telefone = new service.FormatadorDeTelefone().Formata(emitenteNFe.enderEmit.fone);
            clienteFornecedor.Ativo = true;
            clienteFornecedor.InscricaoEstadual = emitenteNFe.IE;
            clienteFornecedor.InscricaoMunicipal = emitenteNFe.IM;
            clienteFornecedor.Municipio = municipio;
            clienteFornecedor.IdMunicipio = municipio.Id;
            clienteFornecedor.FormaDeCobranca = "Não especificado";
            clienteFornecedor.IdsCategorias = new System.Collections.Generic.List<int>();
            clienteFornecedor.ContasCorrentes = new System.Collections.Generic.List<ClienteFornecedorBO.ContaCorrente>();

            return clienteFornecedor;
        }

        /// <summary>
        /// Builds a record from the recipient block of a version 2.00 NF-e. The choice enum here is
        /// ItemChoiceType3, not ItemChoiceType2 as for the emitter.
        /// </summary>
        public ClienteFornecedorBO Cria(nfe200.TNFeInfNFeDest destinatarioNFe, bool isCliente, bool isFornecedor, MunicipioBO municipio)
        {
            var clienteFornecedor = new ClienteFornecedorBO();

            clienteFornecedor.IsCliente = isCliente;
            clienteFornecedor.IsFornecedor = isFornecedor;
            clienteFornecedor.Juridica = (destinatarioNFe.ItemElementName == nfe200.ItemChoiceType3.CNPJ);
            clienteFornecedor.Cnpj = (clienteFornecedor.Juridica ? destinatarioNFe.Item : null);
            clienteFornecedor.Cpf = (clienteFornecedor.Juridica ? null : destinatarioNFe.Item);
            clienteFornecedor.Nome = destinatarioNFe.xNome;
            // The recipient block is read for no trade name, so NomeFantasia always repeats xNome.
            clienteFornecedor.NomeFantasia = destinatarioNFe.xNome;
            clienteFornecedor.Logradouro = destinatarioNFe.enderDest.xLgr;
            clienteFornecedor.Numero = destinatarioNFe.enderDest.nro.LimitLength(10);
            clienteFornecedor.Complemento = destinatarioNFe.enderDest.xCpl.LimitLength(40);
            clienteFornecedor.Bairro = destinatarioNFe.enderDest.xBairro.LimitLength(40);
            clienteFornecedor.Cep = destinatarioNFe.enderDest.CEP;
            clienteFornecedor.Telefone = new service.FormatadorDeTelefone().Formata(destinatarioNFe.enderDest.fone);
            clienteFornecedor.Ativo = true;
            // Only the state registration is copied; InscricaoMunicipal keeps its default because
            // no municipal registration is read from the recipient block.
            clienteFornecedor.InscricaoEstadual = destinatarioNFe.IE;
            clienteFornecedor.Municipio = municipio;
            clienteFornecedor.IdMunicipio = municipio.Id;
            clienteFornecedor.FormaDeCobranca = "Não especificado";
            clienteFornecedor.IdsCategorias = new System.Collections.Generic.List<int>();
            clienteFornecedor.ContasCorrentes = new System.Collections.Generic.List<ClienteFornecedorBO.ContaCorrente>();

            return clienteFornecedor;
        }

        /// <summary>
        /// Recipient mapping for the nfe310 schema, line for line the same as the nfe200 version.
        /// </summary>
        public ClienteFornecedorBO Cria(nfe310.TNFeInfNFeDest destinatarioNFe, bool isCliente, bool isFornecedor, MunicipioBO municipio)
        {
            var clienteFornecedor = new ClienteFornecedorBO();

            clienteFornecedor.IsCliente = isCliente;
            clienteFornecedor.IsFornecedor = isFornecedor;
            clienteFornecedor.Juridica = (destinatarioNFe.ItemElementName == nfe310.ItemChoiceType3.CNPJ);
            clienteFornecedor.Cnpj = (clienteFornecedor.Juridica ? destinatarioNFe.Item : null);
            clienteFornecedor.Cpf = (clienteFornecedor.Juridica ? null : destinatarioNFe.Item);
            clienteFornecedor.Nome = destinatarioNFe.xNome;
            clienteFornecedor.NomeFantasia = destinatarioNFe.xNome;
            clienteFornecedor.Logradouro = destinatarioNFe.enderDest.xLgr;
            clienteFornecedor.Numero = destinatarioNFe.enderDest.nro.LimitLength(10);
            clienteFornecedor.Complemento = destinatarioNFe.enderDest.xCpl.LimitLength(40);
            clienteFornecedor.Bairro = destinatarioNFe.enderDest.xBairro.LimitLength(40);
            clienteFornecedor.Cep = destinatarioNFe.enderDest.CEP;
            clienteFornecedor.Telefone = new service.FormatadorDeTelefone().Formata(destinatarioNFe.enderDest.fone);
            clienteFornecedor.Ativo = true;
            clienteFornecedor.InscricaoEstadual = destinatarioNFe.IE;
            clienteFornecedor.Municipio = municipio;
            clienteFornecedor.IdMunicipio = municipio.Id;
            clienteFornecedor.FormaDeCobranca = "Não especificado";
            clienteFornecedor.IdsCategorias = new System.Collections.Generic.List<int>();
            clienteFornecedor.ContasCorrentes = new System.Collections.Generic.List<ClienteFornecedorBO.ContaCorrente>();

            return clienteFornecedor;
        }

        /// <summary>
        /// Recipient mapping for the nfe400 schema, line for line the same as the nfe200 version.
        /// </summary>
        public ClienteFornecedorBO Cria(nfe400.TNFeInfNFeDest destinatarioNFe, bool isCliente, bool isFornecedor, MunicipioBO municipio)
        {
            var clienteFornecedor = new ClienteFornecedorBO();

            clienteFornecedor.IsCliente = isCliente;
            clienteFornecedor.IsFornecedor = isFornecedor;
            clienteFornecedor.Juridica = (destinatarioNFe.ItemElementName == nfe400.ItemChoiceType3.CNPJ);
            clienteFornecedor.Cnpj = (clienteFornecedor.Juridica ? destinatarioNFe.Item : null);
            clienteFornecedor.Cpf = (clienteFornecedor.Juridica ? null : destinatarioNFe.Item);
            clienteFornecedor.Nome = destinatarioNFe.xNome;
            clienteFornecedor.NomeFantasia = destinatarioNFe.xNome;
            clienteFornecedor.Logradouro = destinatarioNFe.enderDest.xLgr;
            clienteFornecedor.Numero = destinatarioNFe.enderDest.nro.LimitLength(10);
            clienteFornecedor.Complemento = destinatarioNFe.enderDest.xCpl.LimitLength(40);
            clienteFornecedor.Bairro = destinatarioNFe.enderDest.xBairro.LimitLength(40);
            clienteFornecedor.Cep = destinatarioNFe.enderDest.CEP;
            clienteFornecedor.Telefone = new service.FormatadorDeTelefone().Formata(destinatarioNFe.enderDest.fone);
            clienteFornecedor.Ativo = true;
            clienteFornecedor.InscricaoEstadual = destinatarioNFe.IE;
            clienteFornecedor.Municipio = municipio;
            clienteFornecedor.IdMunicipio = municipio.Id;
            clienteFornecedor.FormaDeCobranca = "Não especificado";
            clienteFornecedor.IdsCategorias = new System.Collections.Generic.List<int>();
            clienteFornecedor.ContasCorrentes = new System.Collections.Generic.List<ClienteFornecedorBO.ContaCorrente>();

            return clienteFornecedor;
        }

        /// <summary>
        /// Builds a supplier-only record (IsCliente false) from an already extracted emitter DTO,
        /// and links it to the given accounting account as its supplier account.
        /// </summary>
        public ClienteFornecedorBO CriaFornecedor(dto.EmitenteDeNotaFiscalDTO emitente, MunicipioBO municipio, dto.ContaContabilDTO contaContabil)
        {
            var clienteFornecedor = new ClienteFornecedorBO();

            clienteFornecedor.IsCliente = false;
            clienteFornecedor.IsFornecedor = true;
            // The kind of person is chosen by length alone. A 14-character CnpjCpf is stored as a
            // CNPJ; any other length, such as an 11-digit CPF, is stored as a CPF. A null CnpjCpf
            // throws here.
            clienteFornecedor.Juridica = emitente.CnpjCpf.Length == 14;
            clienteFornecedor.Cnpj = (clienteFornecedor.Juridica ? emitente.CnpjCpf : null);
            clienteFornecedor.Cpf = (clienteFornecedor.Juridica ? null : emitente.CnpjCpf);
            clienteFornecedor.Nome = emitente.Nome;
            // Address, trade name and phone are copied as given, without the LimitLength calls or
            // phone formatting that the NF-e overloads apply.
            clienteFornecedor.NomeFantasia = emitente.NomeFantasia;
            clienteFornecedor.Logradouro = emitente.Logradouro;
            clienteFornecedor.Numero = emitente.Numero;
            clienteFornecedor.Complemento = emitente.Complemento;
            clienteFornecedor.Bairro = emitente.Bairro;
            clienteFornecedor.Cep = emitente.Cep;
            clienteFornecedor.Telefone = emitente.Telefone;
            clienteFornecedor.Ativo = true;
            clienteFornecedor.InscricaoEstadual = emitente.InscricaoEstadual;
            clienteFornecedor.InscricaoMunicipal = emitente.InscricaoMunicipal;
            clienteFornecedor.Municipio = municipio;
            clienteFornecedor.IdMunicipio = municipio.Id;
            clienteFornecedor.FormaDeCobranca = "Não especificado";
            clienteFornecedor.ContaContabilFornecedor = contaContabil;
            // The whole DTO and its Id are both stored, so contaContabil must not be null.
            clienteFornecedor.IdContaFornecedor = contaContabil.Id;
            clienteFornecedor.IdsCategorias = new System.Collections.Generic.List<int>();
            clienteFornecedor.ContasCorrentes = new System.Collections.Generic.List<ClienteFornecedorBO.ContaCorrente>();

            return clienteFornecedor;
        }

        /// <summary>
        /// Copies the bank's Id, Codigo and Nome into a new account with TipoDeConta fixed to
        /// "Corrente". The account's other fields keep their defaults, and a null banco throws on
        /// the first read.
        /// </summary>
        public ClienteFornecedorBO.ContaCorrente CriaContaCorrente(Banco banco)
        {
            return new ClienteFornecedorBO.ContaCorrente 
            { IdBanco = banco.Id, 
              CodigoDoBanco = banco.Codigo, 
              NomeDoBanco = banco.Nome, 
              TipoDeConta = "Corrente" };
        }
    }
}
