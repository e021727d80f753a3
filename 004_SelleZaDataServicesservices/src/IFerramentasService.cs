/*
 * Declares the WCF contract for tool operations: transaction history, per-screen column
 * preferences, email and document templates, cache information, annotations and equivalences.
 * Every operation takes a sessionId string first. MontaFiltroDoHistoricoDeTransacoes returns a
 * FiltroTransacaoRealizadaDTO, the same type ListaHistoricoDeTransacoes takes as its filter, so a
 * client can build a filter and then pass it back.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Domain.bo;
using Domain.entity;
using Domain.proxy;
using Domain.dto;

namespace SelleZaDataServices.services
{
    [ServiceContract]
    public interface IFerramentasService
    {
        #region Monitoramento de transações

        [OperationContract]
        FiltroTransacaoRealizadaDTO MontaFiltroDoHistoricoDeTransacoes(string sessionId);

        [OperationContract]
        HistoricoDeTransacoesDTO ListaHistoricoDeTransacoes(string sessionId, FiltroTransacaoRealizadaDTO filtro);

        [OperationContract]
        List<TransacaoRealizada> ListaTransacoesRealizadas(string sessionId, string nomeDaTela, int idOrigem);

        /// <summary>
        /// Uses the same screen name and origin id as ListaTransacoesRealizadas, plus a set of
        /// transaction type strings.
        /// </summary>
        [OperationContract]
        List<TransacaoRealizada> ListaTransacoesRealizadasPorTipo(string sessionId, string nomeDaTela,
                                                                  int idOrigem,
                                                                  IEnumerable<string> tiposDeTransacoes);

        #endregion

        #region Preferências de Colunas

        [OperationContract]
        List<PreferenciaDeColuna> ListaPreferenciasDeColunas(string sessionId, string nomeDaTela);

        /// <summary>
        /// Takes and returns a whole List&lt;PreferenciaDeColuna&gt;, so preferences are saved as a
        /// batch; ListaPreferenciasDeColunas reads them back per nomeDaTela.
        /// </summary>
        [OperationContract]
        List<PreferenciaDeColuna> SalvaPreferenciasDeColunas(string sessionId,
                                                             List<PreferenciaDeColuna> preferencias);

        #endregion

        #region Modelo de email

        /// <summary>
        /// Looks a template up by a free tipo string plus a company id, not by a template id.
        /// </summary>
        [OperationContract]
        ModeloDeEmail ConsultaModeloDeEmail(string sessionId, string tipo, int idEmpresa);

        [OperationContract]
        ModeloDeEmail SalvaModeloDeEmail(string sessionId, ModeloDeEmail modelo);

        #endregion

        #region ModeloDeDocumento

        [OperationContract]
        List<ModeloDeDocumento> ListaModelosDeDocumentos(string sessionId);

        [OperationContract]
        ModeloDeDocumento ConsultaModeloDeDocumento(string sessionId, int idModelo);

        /// <summary>
        /// Looks a template up by document type and name strings instead of the integer id that
        /// ConsultaModeloDeDocumento uses.
        /// </summary>
        [OperationContract]
        ModeloDeDocumento ConsultaModeloDeDocumentoPorNome(string sessionId, string tipoDeDocumento,
                                                           string nome);

        [OperationContract]
        ModeloDeDocumento SalvaModeloDeDocumento(string sessionId, ModeloDeDocumento modelo);

        [OperationContract]
        void ExcluiModeloDeDocumento(string sessionId, int idModelo);

        #endregion

        /// <summary>
        /// Sits outside any region and takes the names of the caches to report on.
        /// </summary>
        [OperationContract]
        List<CacheInfo> ListaCacheInfos(string sessionId, IEnumerable<string> cacheNames);

        #region Anotações

        /// <summary>
        /// Annotations are listed by a pair of ids, idVinculo and idObjeto, rather than by a single
        /// owner id.
        /// </summary>
        [OperationContract]
        List<AnotacaoBO> ListaAnotacoesVinculadas(string sessionId, int idVinculo, int idObjeto);

        [OperationContract]
        AnotacaoBO ConsultaAnotacao(string sessionId, int idAnotacao);

        [OperationContract]
        IdentificadorDTO SalvaAnotacao(string sessionId, AnotacaoBO anotacao);

        [OperationContract]
        void ExcluiAnotacao(string sessionId, int idAnotacao);

        #endregion

        #region Equivalências

        /// <summary>
        /// Equivalences are read per dominio string and saved back as one whole EquivalenciasDTO.
        /// </summary>
        [OperationContract]
        EquivalenciasDTO ListaEquivalencias(string sessionId, string dominio);

        [OperationContract]
        void SalvaEquivalencias(string sessionId, EquivalenciasDTO equivalencias);

        #endregion
    }
}
