/*
 * Declares the WCF service contract for administration. It covers permissions per profile and
 * interface element, users, profiles, system parameters, e-mail accounts, document types, folders
 * and files with their access permissions, system notifications, version bulletins, tags and a
 * cache refresh. Every operation takes a sessionId string as its first argument. None is marked
 * one-way, so a void operation still blocks the caller until the service finishes, and an
 * exception comes back to the caller as a fault.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.ServiceModel;
using System.ServiceModel.Web;
using Domain;
using Domain.entity;
using Domain.bo;
using Domain.dto;
using Domain.proxy;
using BusinessObjects;
using ICSharpCode.SharpZipLib.Zip;

namespace SelleZaDataServices.services {
    /// <summary>
    /// Neither Name nor Namespace is set, so WCF names the contract after the interface and uses
    /// its default namespace. Renaming the interface changes the contract that existing clients are
    /// bound to.
    /// </summary>
    [ServiceContract]
    public interface IAdministracaoService {
        /// <summary>
        /// The IEnumerable result is serialized after the method returns. A lazy sequence is only
        /// enumerated then, and an error it raises at that point surfaces outside the implementing
        /// method.
        /// </summary>
        [OperationContract]
        IEnumerable<ElementoDeInterfaceBO> ListaElementosDeInterface(string sessionId);
        [OperationContract]
        List<PermissaoPorFuncionalidadeBO> ListaPermissoesPorFuncionalidade(string sessionId);
        /// <summary>
        /// This takes a profile id, while ListaPermissoesPorFuncionalidade, which returns the same
        /// element type, takes no filter.
        /// </summary>
        [OperationContract]
        List<PermissaoPorFuncionalidadeBO> ListaPermissoesDoPerfil(string sessionId, int idPerfil);
        [OperationContract]
        void SalvaPermissoes(string sessionId, List<PermissaoPorFuncionalidadeBO> permissoes);
        /// <summary>
        /// A single permission is identified by the pair of profile id and interface element id,
        /// not by an id of its own.
        /// </summary>
        [OperationContract]
        PermissaoPorFuncionalidadeBO ConsultaPermissao(string sessionId, int idPerfil, int idElementoDeInterface);
        [OperationContract]
        Usuario ConsultaUsuario(string sessionId, int id);
        [OperationContract]
        IEnumerable<Usuario> ListaUsuarios(string sessionId);
        [OperationContract]
        IEnumerable<Usuario> ListaUsuariosPorSituacao(string sessionId, int situacao);
        /// <summary>
        /// WCF passes the Usuario as a serialized copy, so changes the service makes to the
        /// argument never reach the caller. Only the returned Usuario carries them.
        /// </summary>
        [OperationContract]
        Usuario SalvaUsuario(string sessionId, Usuario usuario);
        [OperationContract]
        void ExcluiUsuario(string sessionId, int id);
        [OperationContract]
        void AlteraSenhaDeUsuario(string sessionId, int idUsuario, string novaSenha);
        [OperationContract]
        Perfil ConsultaPerfil(string sessionId, int id);
        [OperationContract]
        IEnumerable<Perfil> ListaPerfis(string sessionId);
        [OperationContract]
        Perfil SalvaPerfil(string sessionId, Perfil perfil);
        /// <summary>
        /// This takes the whole Perfil and returns a Boolean, while ExcluiUsuario takes only an id
        /// and returns nothing.
        /// </summary>
        [OperationContract]
        Boolean ExcluiPerfil(string sessionId, Perfil perfil);
        [OperationContract]
        Boolean UnicoNomeDePerfil(string sessionId, Perfil pPerfil);
        /// <summary>
        /// This check takes just the profile id, unlike ExcluiPerfil.
        /// </summary>
        [OperationContract]
        Boolean PodeExcluirPerfil(string sessionId, int idPerfil);
        [OperationContract]
        ParametroDeSistemaBO ConsultaParametroDeSistema(string sessionId, int id);
        [OperationContract]
        ParametroDeSistemaBO ConsultaParametroDeSistemaPorNome(string sessionId, string nome);
        [OperationContract]
        List<ParametroDeSistemaBO> ListaParametrosDeSistema(string sessionId);
        /// <summary>
        /// This returns an IdentificadorDTO rather than the saved parameter, unlike SalvaUsuario
        /// and SalvaPerfil.
        /// </summary>
        [OperationContract]
        IdentificadorDTO SalvaParametroDeSistema(string sessionId, ParametroDeSistemaBO parametroDeSistema);
        [OperationContract]
        void SalvaParametrosDasRetencoesDeImpostos(string sessionId, ParametrosDasRetencoesDeImpostos parametros);
        [OperationContract]
        List<ContaDeEmail> ListaContasDeEmail(string sessionId);
        [OperationContract]
        ContaDeEmail ConsultaContaDeEmail(string sessionId, int idContaDeEmail);
        [OperationContract]
        ContaDeEmail SalvaContaDeEmail(string sessionId, ContaDeEmail contaDeEmail);
        [OperationContract]
        void ExcluiContaDeEmail(string sessionId, int idContaDeEmail);
        [OperationContract]
        TipoDeDocumento ConsultaTipoDeDocumento(string sessionId, int id);
        [OperationContract]
        IEnumerable<TipoDeDocumento> ListaTiposDeDocumentos(string sessionId);
        [OperationContract]
        TipoDeDocumento SalvaTipoDeDocumento(string sessionId, TipoDeDocumento tipoDeDocumento);
        [OperationContract]
        Boolean ExcluiTipoDeDocumento(string sessionId, int id);
        [OperationContract]
        List<Pasta> ListaPastas(string sessionId);
        [OperationContract]
        Pasta ConsultaPasta(string sessionId, int idEstrutura);
        [OperationContract]
        Pasta SalvaPasta(string sessionId, Pasta pasta);
        [OperationContract]
        void ExcluiPasta(string sessionId, Pasta estrutura);
        [OperationContract]
        List<Arquivo> ListaArquivos(string sessionId, int idEstrutura);
        /// <summary>
        /// WCF needs operation names to be unique within a contract. A second ListaArquivos
        /// overload would need its own Name, so the id-list form has a distinct method name.
        /// </summary>
        [OperationContract]
        List<Arquivo> ListaArquivosUsandoId(string sessionId, IEnumerable<Int32> idsArquivos);
        [OperationContract]
        DocumentosVinculadosDTO ConsultaDocumentosVinculados(string sessionId, String origem, int idOrigem);
        [OperationContract]
        Arquivo ConsultaArquivo(string sessionId, int idArquivo);
        [OperationContract]
        PropriedadesDeDocumentoCompartilhadoDTO ConsultaPropriedadesDeDocumentoCompartilhado(string sessionId, int idArquivo);
        [OperationContract]
        IdentificadorDTO SalvaArquivo(string sessionId, Arquivo arquivo);
        /// <summary>
        /// The batch form returns one list of IdentificadorDTO for the whole set of files passed
        /// in.
        /// </summary>
        [OperationContract]
        List<IdentificadorDTO> SalvaArquivos(string sessionId, IEnumerable<Arquivo> arquivos);
        [OperationContract]
        IdentificadorDTO SalvaPropriedadesDeDocumentoCompartilhado(string sessionId, PropriedadesDeDocumentoCompartilhadoDTO propriedades);
        /// <summary>
        /// Many file ids move to a single target folder id in one request.
        /// </summary>
        [OperationContract]
        void AlteraPastaDeDocumentosCompartilhados(string sessionId, IEnumerable<Int32> idsArquivos, int idPasta);
        [OperationContract]
        void ExcluiArquivos(string sessionId, IEnumerable<Int32> idsArquivos);
        [OperationContract]
        List<PermissaoPasta> ListaPermissoesDeAcessoAPasta(string sessionId, int idEstrutura);
        [OperationContract]
        void SalvaPermissoesDeAcessoAPasta(string sessionId, List<PermissaoPasta> permissoes);
        [OperationContract]
        List<NotificacaoDoSistema> ListaNotificacoesDoSistema(string sessionId);
        [OperationContract]
        List<BoletimDeVersao> ListaBoletinsDeVersoes(string sessionId);
        [OperationContract]
        void RegistraVisualizacaoDeBoletinsDeVersao(string sessionId, List<int> idsBoletins);
        [OperationContract]
        PermissoesEPreferenciasDTO ConsultaPermissoesEPreferencias(string sessionId);
        [OperationContract]
        void AtualizaCache(string sessionId);
        [OperationContract]
        List<TagBO> ListaTags(string sessionId);
        /// <summary>
        /// This has the same argument as ListaTags and differs only in its return type, so it needs
        /// a name of its own in the contract.
        /// </summary>
        [OperationContract]
        List<TagProxy> ListaTagsProxy(string sessionId);
        [OperationContract]
        TagBO ConsultaTag(string sessionId, int idTag);
        [OperationContract]
        TagBO SalvaTag(string sessionId, TagBO tag);
        [OperationContract]
        void ExcluiTag(string sessionId, int idTag);
    }
}
