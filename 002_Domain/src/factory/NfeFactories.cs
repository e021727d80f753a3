/*
 * Maps the issuer (emit) and recipient (dest) of an NF-e infNFe into flat DTOs, with one overload
 * per schema namespace: nfe200, nfe310 and nfe400. The generated types differ per namespace, so
 * each overload repeats the same body. A change to one mapping must be made in all three. Bairro
 * and Complemento pass through Truncate(40) and Numero through Truncate(10); the other fields are
 * copied as they are.
 */
using Domain.dto;
using Domain.service;
using RENRAVO.Infra.TypeExtension;

namespace Domain.factory
{
    public class EmitenteDeNotaFiscalFactory
    {
        /// <summary>
        /// Issuer mapping for nfe200. CnpjCpf takes emit.Item, and the phone number is reformatted
        /// through FormatadorDeTelefone. Both the state and the municipal registrations are copied.
        /// </summary>
        public EmitenteDeNotaFiscalDTO CriaEmitente(nfe200.TNFeInfNFe nfe)
        {
            return new EmitenteDeNotaFiscalDTO
            {
                Bairro = nfe.emit.enderEmit.xBairro.Truncate(40),
                Cep = nfe.emit.enderEmit.CEP,
                CnpjCpf = nfe.emit.Item,
                CodigoDoMunicipio = nfe.emit.enderEmit.cMun,
                Complemento = nfe.emit.enderEmit.xCpl.Truncate(40),
                Logradouro = nfe.emit.enderEmit.xLgr,
                Nome = nfe.emit.xNome,
                NomeFantasia = nfe.emit.xFant,
                NomeDoMunicipio = nfe.emit.enderEmit.xMun,
                Numero = nfe.emit.enderEmit.nro.Truncate(10),
                SiglaDoEstado = nfe.emit.enderEmit.UF.ToString(),
                Telefone = new FormatadorDeTelefone().Formata(nfe.emit.enderEmit.fone),
                InscricaoEstadual = nfe.emit.IE,
                InscricaoMunicipal = nfe.emit.IM
            };
        }

        /// <summary>
        /// Issuer mapping for nfe310, identical field by field to the nfe200 overload.
        /// </summary>
        public EmitenteDeNotaFiscalDTO CriaEmitente(nfe310.TNFeInfNFe nfe)
        {
            return new EmitenteDeNotaFiscalDTO
            {
                Bairro = nfe.emit.enderEmit.xBairro.Truncate(40),
                Cep = nfe.emit.enderEmit.CEP,
                CnpjCpf = nfe.emit.Item,
                CodigoDoMunicipio = nfe.emit.enderEmit.cMun,
                Complemento = nfe.emit.enderEmit.xCpl.Truncate(40),
                Logradouro = nfe.emit.enderEmit.xLgr,
                Nome = nfe.emit.xNome,
                NomeFantasia = nfe.emit.xFant,
                NomeDoMunicipio = nfe.emit.enderEmit.xMun,
                Numero = nfe.emit.enderEmit.nro.Truncate(10),
                SiglaDoEstado = nfe.emit.enderEmit.UF.ToString(),
                Telefone = new FormatadorDeTelefone().Formata(nfe.emit.enderEmit.fone),
                InscricaoEstadual = nfe.emit.IE,
                InscricaoMunicipal = nfe.emit.IM
            };
        }

        /// <summary>
        /// Issuer mapping for nfe400, identical field by field to the other two issuer overloads.
        /// </summary>
        public EmitenteDeNotaFiscalDTO CriaEmitente(nfe400.TNFeInfNFe nfe)
        {
            return new EmitenteDeNotaFiscalDTO
            {
                Bairro = nfe.emit.enderEmit.xBairro.Truncate(40),
                Cep = nfe.emit.enderEmit.CEP,
                CnpjCpf = nfe.emit.Item,
                CodigoDoMunicipio = nfe.emit.enderEmit.cMun,
                Complemento = nfe.emit.enderEmit.xCpl.Truncate(40),
                Logradouro = nfe.emit.enderEmit.xLgr,
                Nome = nfe.emit.xNome,
                NomeFantasia = nfe.emit.xFant,
                NomeDoMunicipio = nfe.emit.enderEmit.xMun,
                Numero = nfe.emit.enderEmit.nro.Truncate(10),
                SiglaDoEstado = nfe.emit.enderEmit.UF.ToString(),
                Telefone = new FormatadorDeTelefone().Formata(nfe.emit.enderEmit.fone),
                InscricaoEstadual = nfe.emit.IE,
                InscricaoMunicipal = nfe.emit.IM
            };
        }
    }

    /// <summary>
    /// Counterpart of the issuer factory for the recipient. It fills fewer fields: no trade name,
    /// phone or municipal registration are copied.
    /// </summary>
    public class DestinatarioDeNotaFiscalFactory
    {
        /// <summary>
        /// Recipient mapping for nfe200. CnpjCpf takes dest.Item, and the address fields come from
        /// enderDest with the same truncation limits as the issuer.
        /// </summary>
        public DestinatarioDeNotaFiscalDTO CriaDestinatario(nfe200.TNFeInfNFe nfe)
        {
            return new DestinatarioDeNotaFiscalDTO
            {
                Bairro = nfe.dest.enderDest.xBairro.Truncate(40),
                Cep = nfe.dest.enderDest.CEP,
                CnpjCpf = nfe.dest.Item,
                CodigoDoMunicipio = nfe.dest.enderDest.cMun,
                Complemento = nfe.dest.enderDest.xCpl.Truncate(40),
                InscricaoEstadual = nfe.dest.IE,
                Logradouro = nfe.dest.enderDest.xLgr,
                Nome = nfe.dest.xNome,
                NomeDoMunicipio = nfe.dest.enderDest.xMun,
                Numero = nfe.dest.enderDest.nro.Truncate(10),
                SiglaDoEstado = nfe.dest.enderDest.UF.ToString()
            };
        }

        /// <summary>
        /// Recipient mapping for nfe310, identical field by field to the nfe200 overload.
        /// </summary>
        public DestinatarioDeNotaFiscalDTO CriaDestinatario(nfe310.TNFeInfNFe nfe)
        {
            return new DestinatarioDeNotaFiscalDTO
            {
                Bairro = nfe.dest.enderDest.xBairro.Truncate(40),
                Cep = nfe.dest.enderDest.CEP,
                CnpjCpf = nfe.dest.Item,
                CodigoDoMunicipio = nfe.dest.enderDest.cMun,
                Complemento = nfe.dest.enderDest.xCpl.Truncate(40),
                InscricaoEstadual = nfe.dest.IE,
                Logradouro = nfe.dest.enderDest.xLgr,
                Nome = nfe.dest.xNome,
                NomeDoMunicipio = nfe.dest.enderDest.xMun,
                Numero = nfe.dest.enderDest.nro.Truncate(10),
                SiglaDoEstado = nfe.dest.enderDest.UF.ToString()
            };
        }

        /// <summary>
        /// Recipient mapping for nfe400, identical field by field to the other two recipient
        /// overloads.
        /// </summary>
        public DestinatarioDeNotaFiscalDTO CriaDestinatario(nfe400.TNFeInfNFe nfe)
        {
            return new DestinatarioDeNotaFiscalDTO
            {
                Bairro = nfe.dest.enderDest.xBairro.Truncate(40),
                Cep = nfe.dest.enderDest.CEP,
                CnpjCpf = nfe.dest.Item,
                CodigoDoMunicipio = nfe.dest.enderDest.cMun,
                Complemento = nfe.dest.enderDest.xCpl.Truncate(40),
                InscricaoEstadual = nfe.dest.IE,
                Logradouro = nfe.dest.enderDest.xLgr,
                Nome = nfe.dest.xNome,
                NomeDoMunicipio = nfe.dest.enderDest.xMun,
                Numero = nfe.dest.enderDest.nro.Truncate(10),
                SiglaDoEstado = nfe.dest.enderDest.UF.ToString()
            };
        }
    }
}
