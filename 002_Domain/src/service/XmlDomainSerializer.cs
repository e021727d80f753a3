/*
 * Reads an invoice XML file and maps it into domain objects according to the versao attribute on
 * the root element. Every public method follows the same path: load the file into an XmlDocument
 * with no XmlResolver, read versao, save the document to a MemoryStream and read it back through
 * an XmlTextReader, then deserialize with the XmlSerializer for the matching nfe200, nfe310 or
 * nfe400 TNfeProc. The resulting infNFe is either returned directly or handed to a factory;
 * DesserializaEmitente and DesserializaDestinatario also look up a municipality from the supplied
 * list. A versao other than 2.00, 3.10 or 4.00 throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Domain.bo;
using Domain.factory;

namespace Domain.service
{
    public class XmlDomainSerializer
    {
        /// <summary>
        /// Returns the infNFe as object, so its runtime type is the nfe200, nfe310 or nfe400
        /// TNFeInfNFe. These are the same three types that VerificadorDeVersaoDeNFe accepts, and
        /// callers must test or cast the type themselves.
        /// </summary>
        public object DesserializaNotaFiscal(string fileName)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // With a null XmlResolver, Load does not fetch external DTDs or entities referenced by
            // the file.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(fileName);

            // The root element must carry a versao attribute. If the attribute is absent, the
            // indexer yields null and .Value throws NullReferenceException before any version is
            // compared.
            string versao = xmlDocument.DocumentElement.Attributes["versao"].Value;

            // The loaded document is written to memory and reread, so the XmlSerializer gets a
            // fresh reader over the same content. Position must be reset to 0 because Save leaves
            // the stream at its end.
            MemoryStream _MemoryStream = new MemoryStream();
            xmlDocument.Save(_MemoryStream);
            _MemoryStream.Position = 0;
            XmlTextReader xmlTextReader = new XmlTextReader(_MemoryStream);
            xmlTextReader.XmlResolver = null;

            // Matching is an exact string comparison, so values such as "4.0" or " 4.00" fall
            // through to the exception below.
            switch (versao)
            {
                case "2.00":

                    // Deserialize expects the root element to match TNfeProc. A file whose root is
                    // a different element makes it throw InvalidOperationException.
                    XmlSerializer serializador200 = new XmlSerializer(typeof(nfe200.TNfeProc));
                    nfe200.TNfeProc nfeProc200 = (nfe200.TNfeProc)serializador200.Deserialize(xmlTextReader);
                    
                    // Only the infNFe part is kept; the rest of the deserialized TNfeProc is
                    // dropped.
                    return nfeProc200.NFe.infNFe;

                case "3.10":

                    XmlSerializer serializador310 = new XmlSerializer(typeof(nfe310.TNfeProc));
                    nfe310.TNfeProc nfeProc310 = (nfe310.TNfeProc)serializador310.Deserialize(xmlTextReader);
                    
                    return nfeProc310.NFe.infNFe;

                case "4.00":

                    XmlSerializer serializador400 = new XmlSerializer(typeof(nfe400.TNfeProc));
                    nfe400.TNfeProc nfeProc400 = (nfe400.TNfeProc)serializador400.Deserialize(xmlTextReader);
                    
                    return nfeProc400.NFe.infNFe;
            }

            throw new Exception(string.Format("XML versão {0} não suportada!", versao));
        }

        /// <summary>
        /// Uses the same loading and version dispatch as DesserializaNotaFiscal.
        /// NotaFiscalDeFornecedorFactory.Cria then receives the version-specific infNFe together
        /// with the stock items and units of measure supplied by the caller.
        /// </summary>
        public NotaFiscalDeFornecedorBO DesserializaNotaFiscalDeFornecedor(string fileName, 
                                        System.Collections.Generic.IEnumerable<ItemDeEstoqueBO> itensDeEstoque,
                                        System.Collections.Generic.IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(fileName);

            string versao = xmlDocument.DocumentElement.Attributes["versao"].Value;

            MemoryStream _MemoryStream = new MemoryStream();
            xmlDocument.Save(_MemoryStream);
            _MemoryStream.Position = 0;
            XmlTextReader xmlTextReader = new XmlTextReader(_MemoryStream);
            xmlTextReader.XmlResolver = null;
            
            NotaFiscalDeFornecedorBO notaRecebida = new NotaFiscalDeFornecedorBO();

            // Versions are tried with the same exact strings as the switch in
            // DesserializaNotaFiscal. Each supported branch assigns the factory's result, and any
            // other value throws.
            if (versao == "2.00")
            {
                XmlSerializer serializador200 = new XmlSerializer(typeof(nfe200.TNfeProc));
                nfe200.TNfeProc nfeProc200 = (nfe200.TNfeProc)serializador200.Deserialize(xmlTextReader);
                
                nfe200.TNFeInfNFe infNfe_200 = nfeProc200.NFe.infNFe;
                notaRecebida = new NotaFiscalDeFornecedorFactory().Cria(infNfe_200, itensDeEstoque, unidadesDeMedida);
            }
            else if (versao == "3.10")
            {
                XmlSerializer serializador310 = new XmlSerializer(typeof(nfe310.TNfeProc));
                nfe310.TNfeProc nfeProc310 = (nfe310.TNfeProc)serializador310.Deserialize(xmlTextReader);
                
                nfe310.TNFeInfNFe infNfe_310 = nfeProc310.NFe.infNFe;
                notaRecebida = new NotaFiscalDeFornecedorFactory().Cria(infNfe_310, itensDeEstoque, unidadesDeMedida);
            }
            else if (versao == "4.00")
            {
                XmlSerializer serializador400 = new XmlSerializer(typeof(nfe400.TNfeProc));
                nfe400.TNfeProc nfeProc400 = (nfe400.TNfeProc)serializador400.Deserialize(xmlTextReader);
                
                nfe400.TNFeInfNFe infNfe_400 = nfeProc400.NFe.infNFe;
                notaRecebida = new NotaFiscalDeFornecedorFactory().Cria(infNfe_400, itensDeEstoque, unidadesDeMedida);
            }
            else
            {
                throw new Exception(string.Format("XML versão {0} não suportada!", versao));
            }
            
            return notaRecebida;
        }

        /// <summary>
        /// Every supported version produces a NotaFiscalDeSaida of kind NotaFiscalFatura; the kind
        /// is fixed here and is not read from the XML.
        /// </summary>
        public NotaFiscalDeSaida DesserializaNotaFiscalDeSaida(string fileName)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(fileName);

            string versao = xmlDocument.DocumentElement.Attributes["versao"].Value;

            MemoryStream _MemoryStream = new MemoryStream();
            xmlDocument.Save(_MemoryStream);
            _MemoryStream.Position = 0;
            XmlTextReader xmlTextReader = new XmlTextReader(_MemoryStream);
            xmlTextReader.XmlResolver = null;

            NotaFiscalDeSaida notaRecebida = new NotaFiscalDeSaida();

            if (versao == "2.00")
            {
                XmlSerializer serializador200 = new XmlSerializer(typeof(nfe200.TNfeProc));
                nfe200.TNfeProc nfeProc200 = (nfe200.TNfeProc)serializador200.Deserialize(xmlTextReader);
                
                nfe200.TNFeInfNFe infNfe_200 = nfeProc200.NFe.infNFe;
                notaRecebida = new NotaFiscalDeSaidaFactory().Cria(infNfe_200, Domain.vo.TipoDeNotaFiscalDeSaida.NotaFiscalFatura);
            }
            else if (versao == "3.10")
            {
                XmlSerializer serializador310 = new XmlSerializer(typeof(nfe310.TNfeProc));
                nfe310.TNfeProc nfeProc310 = (nfe310.TNfeProc)serializador310.Deserialize(xmlTextReader);
                
                nfe310.TNFeInfNFe infNfe_310 = nfeProc310.NFe.infNFe;
                notaRecebida = new NotaFiscalDeSaidaFactory().Cria(infNfe_310, Domain.vo.TipoDeNotaFiscalDeSaida.NotaFiscalFatura);
            }
            else if (versao == "4.00")
            {
                XmlSerializer serializador400 = new XmlSerializer(typeof(nfe400.TNfeProc));
                nfe400.TNfeProc nfeProc400 = (nfe400.TNfeProc)serializador400.Deserialize(xmlTextReader);
                
                nfe400.TNFeInfNFe infNfe_400 = nfeProc400.NFe.infNFe;
                notaRecebida = new NotaFiscalDeSaidaFactory().Cria(infNfe_400, Domain.vo.TipoDeNotaFiscalDeSaida.NotaFiscalFatura);
            }
            else
            {
                throw new Exception(string.Format("XML versão {0} não suportada!", versao));
            }
            
            return notaRecebida;
        }

        /// <summary>
        /// Builds a client or supplier from the emitter block emit. The isCliente and isFornecedor
        /// flags go to the factory as given.
        /// </summary>
        public ClienteFornecedorBO DesserializaEmitente(string fileName, bool isCliente, bool isFornecedor, System.Collections.Generic.IEnumerable<MunicipioBO> municipios)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(fileName);

            string versao = xmlDocument.DocumentElement.Attributes["versao"].Value;

            MemoryStream _MemoryStream = new MemoryStream();
            xmlDocument.Save(_MemoryStream);
            _MemoryStream.Position = 0;
            XmlTextReader xmlTextReader = new XmlTextReader(_MemoryStream);
            xmlTextReader.XmlResolver = null;

            ClienteFornecedorBO clienteRecebido = new ClienteFornecedorBO();

            if (versao == "2.00")
            {
                XmlSerializer serializador200 = new XmlSerializer(typeof(nfe200.TNfeProc));
                nfe200.TNfeProc nfeProc200 = (nfe200.TNfeProc)serializador200.Deserialize(xmlTextReader);
                
                nfe200.TNFeInfNFe infNfe_200 = nfeProc200.NFe.infNFe;
                
                // The emitter's cMun must equal a CodigoIBGE in municipios. The first match wins,
                // and with no match the method throws naming the missing code. If municipios
                // itself is null, Where throws ArgumentNullException.
                MunicipioBO municipio200 = municipios.Where(m => m.CodigoIBGE == infNfe_200.emit.enderEmit.cMun).FirstOrDefault();
                if (municipio200 == null)
                {
                    throw new Exception(string.Format("Município com código de IBGE {0} não cadastrado!", infNfe_200.emit.enderEmit.cMun));
                }
                
                clienteRecebido = new ClienteFornecedorFactory().Cria(infNfe_200.emit, isCliente, isFornecedor, municipio200);
            }
            else if (versao == "3.10")
            {
                XmlSerializer serializador310 = new XmlSerializer(typeof(nfe310.TNfeProc));
                nfe310.TNfeProc nfeProc310 = (nfe310.TNfeProc)serializador310.Deserialize(xmlTextReader);
                
                nfe310.TNFeInfNFe infNfe_310 = nfeProc310.NFe.infNFe;
                
                MunicipioBO municipio310 = municipios.Where(m => m.CodigoIBGE == infNfe_310.emit.enderEmit.cMun).FirstOrDefault();
                if (municipio310 == null)
                {
                    throw new Exception(string.Format("Município com código de IBGE {0} não cadastrado!", infNfe_310.emit.enderEmit.cMun));
                }
                
                clienteRecebido = new ClienteFornecedorFactory().Cria(infNfe_310.emit, isCliente, isFornecedor, municipio310);
            }
            else if (versao == "4.00")
            {
                XmlSerializer serializador400 = new XmlSerializer(typeof(nfe400.TNfeProc));
                nfe400.TNfeProc nfeProc400 = (nfe400.TNfeProc)serializador400.Deserialize(xmlTextReader);
                
                nfe400.TNFeInfNFe infNfe_400 = nfeProc400.NFe.infNFe;
                
                MunicipioBO municipio400 = municipios.Where(m => m.CodigoIBGE == infNfe_400.emit.enderEmit.cMun).FirstOrDefault();
                if (municipio400 == null)
                {
                    throw new Exception(string.Format("Município com código de IBGE {0} não cadastrado!", infNfe_400.emit.enderEmit.cMun));
                }
                
                clienteRecebido = new ClienteFornecedorFactory().Cria(infNfe_400.emit, isCliente, isFornecedor, municipio400);
            }
            else
            {
                throw new Exception(string.Format("XML versão {0} não suportada!", versao));
            }
            
            return clienteRecebido;
        }

        /// <summary>
        /// Same path as DesserializaEmitente, but it reads the recipient block dest and looks up
        /// its enderDest.cMun.
        /// </summary>
        public ClienteFornecedorBO DesserializaDestinatario(string fileName, bool isCliente, bool isFornecedor, System.Collections.Generic.IEnumerable<MunicipioBO> municipios)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(fileName);

            string versao = xmlDocument.DocumentElement.Attributes["versao"].Value;

            MemoryStream _MemoryStream = new MemoryStream();
            xmlDocument.Save(_MemoryStream);
            _MemoryStream.Position = 0;
            XmlTextReader xmlTextReader = new XmlTextReader(_MemoryStream);
            xmlTextReader.XmlResolver = null;

            ClienteFornecedorBO clienteRecebido = new ClienteFornecedorBO();

            if (versao == "2.00")
            {
                XmlSerializer serializador200 = new XmlSerializer(typeof(nfe200.TNfeProc));
                nfe200.TNfeProc nfeProc200 = (nfe200.TNfeProc)serializador200.Deserialize(xmlTextReader);
                
                nfe200.TNFeInfNFe infNfe_200 = nfeProc200.NFe.infNFe;
                
                // When municipios holds duplicate codes, the first entry is used. An unknown code
                // throws, and the message includes that code.
                MunicipioBO municipio200 = municipios.Where(m => m.CodigoIBGE == infNfe_200.dest.enderDest.cMun).FirstOrDefault();
                if (municipio200 == null)
                {
                    throw new Exception(string.Format("Município com código de IBGE {0} não cadastrado!", infNfe_200.dest.enderDest.cMun));
                }
                
                clienteRecebido = new ClienteFornecedorFactory().Cria(infNfe_200.dest, isCliente, isFornecedor, municipio200);
            }
            else if (versao == "3.10")
            {
                XmlSerializer serializador310 = new XmlSerializer(typeof(nfe310.TNfeProc));
                nfe310.TNfeProc nfeProc310 = (nfe310.TNfeProc)serializador310.Deserialize(xmlTextReader);
                
                nfe310.TNFeInfNFe infNfe_310 = nfeProc310.NFe.infNFe;

                MunicipioBO municipio310 = municipios.Where(m => m.CodigoIBGE == infNfe_310.dest.enderDest.cMun).FirstOrDefault();
                if (municipio310 == null)
                {
                    throw new Exception(string.Format("Município com código de IBGE {0} não cadastrado!", infNfe_310.dest.enderDest.cMun));
                }

                clienteRecebido = new ClienteFornecedorFactory().Cria(infNfe_310.dest, isCliente, isFornecedor, municipio310);
            }
            else if (versao == "4.00")
            {
                XmlSerializer serializador400 = new XmlSerializer(typeof(nfe400.TNfeProc));
                nfe400.TNfeProc nfeProc400 = (nfe400.TNfeProc)serializador400.Deserialize(xmlTextReader);
                
                nfe400.TNFeInfNFe infNfe_400 = nfeProc400.NFe.infNFe;
                
                MunicipioBO municipio400 = municipios.Where(m => m.CodigoIBGE == infNfe_400.dest.enderDest.cMun).FirstOrDefault();
                if (municipio400 == null)
                {
                    throw new Exception(string.Format("Município com código de IBGE {0} não cadastrado!", infNfe_400.dest.enderDest.cMun));
                }
                
                clienteRecebido = new ClienteFornecedorFactory().Cria(infNfe_400.dest, isCliente, isFornecedor, municipio400);
            }
            else
            {
                throw new Exception(string.Format("XML versão {0} não suportada!", versao));
            }

            return clienteRecebido;
        }
    }
}
