using System;
using System.IO;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using System.ServiceModel;
using System.ServiceModel.Web;
using Domain;
using Domain.entity;
using Domain.bo;
using Domain.dto;
using BusinessObjects;

namespace SelleZaDataServices.services {
    /// <summary>
    /// REST contract for the browser page of shared documents, served over WCF Web HTTP. Every
    /// operation returns a raw Stream, so the bodies are written as they are and not wrapped as
    /// SOAP.
    /// </summary>
    [ServiceContract]
    public interface ICompartilhamentoDeDocumentosService {
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "/Logotipo?nomeDoBancoDeDados={nomeDoBancoDeDados}")]
        Stream RecuperaLogotipo(String nomeDoBancoDeDados);
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "/Imagem?nome={nome}")]
        Stream RecuperaImagem(String nome);
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "/w3.css")]
        Stream RecuperaW3CSS();
        /// <summary>
        /// The database name is part of the path, so one endpoint serves the login form for each
        /// database. It comes after the GETs with fixed paths: Mono selects the first template that
        /// matches, and "/{nomeDoBancoDeDados}" would also match "/Logotipo", "/Imagem" and "/w3.css".
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "/{nomeDoBancoDeDados}")]
        Stream GeraFormularioDeLogin(String nomeDoBancoDeDados);
        /// <summary>
        /// The form post arrives as an undeserialized stream; the operation has to parse the
        /// URL-encoded body on its own.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/Login", BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        Stream ExecutaLogin(System.IO.Stream queryString);
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/Lista", BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        Stream GeraListaDePastasEArquivos(System.IO.Stream queryString);
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/Consulta", BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        Stream ConsultaArquivo(System.IO.Stream queryString);
        /// <summary>
        /// Takes the same kind of form body as the other POSTs; the response stream is the
        /// compressed archive.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/Compacta", BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        Stream CompactaArquivos(System.IO.Stream queryString);
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/Consolida", BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        Stream ConsolidaArquivosPdf(System.IO.Stream queryString);
    }
}
