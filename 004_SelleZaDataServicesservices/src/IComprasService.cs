/*
 * Declares the WCF service contract for purchasing. It covers purchase requisitions and their
 * items, purchase orders with their items, balances, versions, instalments and composition, e-mail
 * history, purchase history, supplier invoices with freight and linking to accounts payable,
 * extra-accounting classifications, and consolidation reports. Every operation takes a String
 * sessionId first. Regions group the operations in the source only and do not appear in the
 * contract. All operations are request-reply, so void ones still report failures to the caller as
 * faults.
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
using Domain.view;
using BusinessObjects;
using System.Transactions;
using Domain.proxy;

namespace SelleZaDataServices.services {
    [ServiceContract]
    public interface IComprasService {
        #region RequisicaoDeCompra
        [OperationContract]
        RequisicaoDeCompra ConsultaRequisicaoDeCompra(String sessionId, int id);
        /// <summary>
        /// Besides the requisition, this takes a separate nomeDaTransacao string. The returned
        /// requisition is the only way service-side changes reach the caller, because WCF sends the
        /// argument as a copy.
        /// </summary>
        [OperationContract]
        RequisicaoDeCompra SalvaRequisicaoDeCompra(String sessionId, RequisicaoDeCompra requisicao, String nomeDaTransacao);
        [OperationContract]
        void ExcluiRequisicaoDeCompra(String sessionId, RequisicaoDeCompra requisicao);
        /// <summary>
        /// The filter DTO and the company id are sent as separate arguments, so the filter alone
        /// does not fix the company.
        /// </summary>
        [OperationContract]
        List<RequisicaoDeCompra> ListaRequisicoesDeCompras(String sessionId, FiltroDeRequisicoesDeComprasDTO filtro, int idEmpresa);
        [OperationContract]
        List<RequisicaoDeCompra> ListaRequisicoesDeComprasEmAberto(String sessionId, int idEmpresa);
        [OperationContract]
        IEnumerable<ItemDeRequisicaoDeCompra> ListaItensDaRequisicao(String sessionId, int idRequisicao);
        [OperationContract]
        ItemDeRequisicaoDeCompra SalvaItemDeRequisicao(String sessionId, ItemDeRequisicaoDeCompra item);
        /// <summary>
        /// Item exclusion returns a Boolean, while ExcluiRequisicaoDeCompra returns nothing.
        /// </summary>
        [OperationContract]
        Boolean ExcluiItemDeRequisicao(String sessionId, ItemDeRequisicaoDeCompra item);
        #endregion

        #region OrdemDeCompra
        /// <summary>
        /// This loads the outer EditaOrdemDeCompraDTO. The save below accepts and returns only its
        /// nested OrdemDeCompraDTO, so a client sends back the nested part of what it loaded.
        /// </summary>
        [OperationContract]
        EditaOrdemDeCompraDTO CarregaFormularioDeOrdemDeCompra(String sessionId, int idOrdem);
        [OperationContract]
        EditaOrdemDeCompraDTO.OrdemDeCompraDTO SalvaFormularioDeOrdemDeCompra(String sessionId, EditaOrdemDeCompraDTO.OrdemDeCompraDTO ordem);
        [OperationContract]
        OrdemDeCompra ConsultaOrdemDeCompra(String sessionId, int id);
        /// <summary>
        /// Both dates are non-nullable and always travel in the message. A client that leaves one
        /// unset sends DateTime.MinValue.
        /// </summary>
        [OperationContract]
        OrdensDeComprasDTO ListaOrdensDeCompra(String sessionId, DateTime dataInicial, DateTime dataFinal);
        [OperationContract]
        void ExcluiOrdemDeCompra(String sessionId, int idOrdem);
        [OperationContract]
        ParametrosParaEMailDTO ConsultaParametrosParaEmailDeOrdemDeCompra(String sessionId);
        [OperationContract]
        Boolean SalvaParametrosParaEmailDeOrdemDeCompra(String sessionId, ParametrosParaEMailDTO parametros);
        [OperationContract]
        PreferenciasOrdensDeCompraDTO ConsultaPreferenciasDeOrdensDeCompra(String sessionId);
        [OperationContract]
        Boolean SalvaPreferenciasDeOrdensDeCompra(String sessionId, PreferenciasOrdensDeCompraDTO preferencias);
        /// <summary>
        /// Approval takes a batch of order ids in one request. Cancellation below works on one
        /// order at a time and has a separate operation to undo it.
        /// </summary>
        [OperationContract]
        void AprovaOrdensDeCompra(String sessionId, IEnumerable<int> idsOrdens);
        [OperationContract]
        void CancelaOrdemDeCompra(String sessionId, int idOrdem);
        [OperationContract]
        void DesfazCancelamentoDeOrdemDeCompra(String sessionId, int idOrdem);
        [OperationContract]
        OrdemDeCompra SalvaOrdemDeCompra(String sessionId, OrdemDeCompra ordem);
        [OperationContract]
        IEnumerable<OrdemDeCompra> ListaOrdensDeCompraDaRequisicao(String sessionId, int idRequisicao);
        [OperationContract]
        List<OrdemDeCompra> ListaOrdensDeCompraComSaldo(String sessionId, int idFornecedor);
        [OperationContract]
        List<VersaoDeItemDeOrdemDeCompra> ListaVersoesDeItensDeOrdemDeCompra(String sessionId, int idOrdem);
        /// <summary>
        /// The paid state is passed as a Boolean, so one operation sets either value instead of
        /// having a separate undo operation.
        /// </summary>
        [OperationContract]
        void RegistraPagamentoDeOrdemDeCompra(String sessionId, int idOrdem, Boolean paga);
        [OperationContract]
        List<View_SaldoDeOrdemDeCompra> ListaSaldosDeOrdemDeCompra(String sessionId, int idOrdem);
        [OperationContract]
        IEnumerable<ItemDeOrdemDeCompra> ListaItensDaOrdemDeCompra(String sessionId, int idOrdem);
        /// <summary>
        /// The supplier id is required. idItemDeEstoque is nullable, so a client may send null for
        /// it.
        /// </summary>
        [OperationContract]
        List<ItemDeOrdemDeCompra> ListaItensDeOrdensDeCompraComSaldoAReceber(String sessionId, int idFornecedor, int? idItemDeEstoque);

        /// <summary>
        /// This operation and the next take the same arguments and return the same type, so WCF
        /// needs their distinct names. Both search arguments are free strings.
        /// </summary>
        [OperationContract]
        List<OrdemDeCompraJMKDTO> ListaOrdensDeCompraAVincularDORNEVO(String sessionId, string opcaoDeBusca, string argumentoBusca);
        [OperationContract]
        List<OrdemDeCompraJMKDTO> ListaOrdensDeCompraComPrejuizoAVincularDORNEVO(String sessionId, string opcaoDeBusca, string argumentoBusca);
        [OperationContract]
        List<ParcelaDeOrdemDeCompra> ListaParcelasDeOrdemDeCompra(String sessionId, int idOrdem);
        #endregion

        #region ComposicaoDeOrdemDeCompra
        [OperationContract]
        ComposicaoDeOrdemDeCompra ConsultaComposicaoDeOrdemDeCompra(String sessionId, int id);
        [OperationContract]
        IEnumerable<ComposicaoDeOrdemDeCompra> ListaComposicoesDeOrdensDeCompraPorIdOrdem(String sessionId, int idOrdem);
        [OperationContract]
        ComposicaoDeOrdemDeCompra SalvaComposicaoDeOrdemDeCompra(String sessionId, ComposicaoDeOrdemDeCompra composicao);
        [OperationContract]
        Boolean ExcluiComposicaoDeOrdemDeCompra(String sessionId, ComposicaoDeOrdemDeCompra composicao);
        #endregion

        #region HistoricoDeEnvioDeEmail
        [OperationContract]
        HistoricoDeEnvioDeEmail SalvaHistoricoDeEnvioDeEmail(String sessionId, HistoricoDeEnvioDeEmail historico);
        #endregion

        #region Histórico de compras
        [OperationContract]
        HistoricoDeComprasDTO ConsultaHistoricoDeCompra(String sessionId, FiltroDoHistoricoDeComprasDTO filtro);
        #endregion

        #region NotaFiscalDeFornecedor
        [OperationContract]
        NotaFiscalDeFornecedorBO ConsultaNotaFiscalDeFornecedor(String sessionId, int id);
        /// <summary>
        /// The access key, supplier id, number and series all travel in every call. No overload
        /// selects one form of lookup.
        /// </summary>
        [OperationContract]
        NotaFiscalDeFornecedorBO ConsultaNotaFiscalDeFornecedorPelaChaveOuNumero(String sessionId, String chaveDeAcesso, int idFornecedor, int numeroDaNota, String serieDaNota);
        /// <summary>
        /// The emission dates are nullable and may be sent as null. The two Boolean flags are
        /// independent arguments, so a caller can set both, either or neither.
        /// </summary>
        [OperationContract]
        IEnumerable<NotaFiscalDeFornecedorProxy> ListaNotasFiscaisDeFornecedores(String sessionId, DateTime? dataDeEmissaoInicial, DateTime? dataDeEmissaoFinal, Boolean lancadasEmContasAPagar, Boolean naoLancadasEmContasAPagar);
        [OperationContract]
        IEnumerable<NotaFiscalDeFornecedorProxy> ListaNotasFiscaisDeFornecedoresContendo(String sessionId, ArgumentosParaBuscaDTO argumentos);
        /// <summary>
        /// The ids are sent as an int array, while AprovaOrdensDeCompra takes an
        /// IEnumerable&lt;int&gt;. Both are serialized as a plain list of ints.
        /// </summary>
        [OperationContract]
        IEnumerable<NotaFiscalDeFornecedorBO> ListaNotasFiscaisDeFornecedoresIdentificadas(String sessionId, int[] ids);
        [OperationContract]
        FretesDeComprasDTO ListaFretesDeCompras(String sessionId, Boolean incluirFretesALiquidar, Boolean incluirFretesLiquidados);
        [OperationContract]
        NotaFiscalDeFornecedorBO SalvaNotaFiscalDeFornecedor(String sessionId, NotaFiscalDeFornecedorBO nota);
        /// <summary>
        /// This takes a list of invoices plus a LancamentoDeContasAPagarDTO. The next operation
        /// takes a list of invoices plus an existing ContaAPagar. Both return the invoices as the
        /// service leaves them.
        /// </summary>
        [OperationContract]
        IEnumerable<NotaFiscalDeFornecedorBO> LancaNotasFiscaisDeFornecedoresEmContasAPagar(String sessionId, List<NotaFiscalDeFornecedorBO> notas, LancamentoDeContasAPagarDTO lancamento);
        [OperationContract]
        IEnumerable<NotaFiscalDeFornecedorBO> VinculaNotasFiscaisDeFornecedoresAContaAPagar(String sessionId, List<NotaFiscalDeFornecedorBO> notas, ContaAPagar contaAPagar);
        /// <summary>
        /// registrarCancelamento travels with the invoice itself. The next operation has the same
        /// flag but takes the DTO form of the invoice.
        /// </summary>
        [OperationContract]
        void ExcluiNotaFiscalDeFornecedor(String sessionId, NotaFiscalDeFornecedorBO nota, Boolean registrarCancelamento);
        [OperationContract]
        void ExcluiNotaFiscalDeCompra(String sessionId, NotaFiscalDeCompraDTO nota, Boolean registrarCancelamento);
        /// <summary>
        /// The entry is removed by id but saved as a whole IxverencaoDeNotaFiscalDeFornecedor
        /// object.
        /// </summary>
        [OperationContract]
        void ExcluiIxverencaoDeNotaFiscalDeFornecedor(String sessionId, int idIxverencao);
        [OperationContract]
        IxverencaoDeNotaFiscalDeFornecedor SalvaIxverencaoDeNotaFiscalDeFornecedor(String sessionId, IxverencaoDeNotaFiscalDeFornecedor ixverencao);
        [OperationContract]
        List<String> ListaEspecialidades(String sessionId);
        [OperationContract]
        DetalhamentoDeEntregasDTO MontaDetalhamentoDeEntregas(String sessionId, int idItemDeOrdemDeCompra);
        [OperationContract]
        List<NotaFiscalDeFornecedorProxy> ListaNotasFiscaisDeFornecedorSemelhantes(String sessionId, int idFornecedor, int numeroNotaFiscal);
        [OperationContract]
        List<IxverencaoDeNotaFiscalDeFornecedorBO> ListaIxverencoesDeNotaFiscalDeFornecedor(String sessionId, int idNota);
        /// <summary>
        /// NotaFiscalDeCompraDTO has its own save, lookup, key-or-number lookup and delete
        /// operations, parallel to the NotaFiscalDeFornecedorBO ones above.
        /// </summary>
        [OperationContract]
        IdentificadorDTO SalvaNotaFiscalDeCompra(String sessionId, NotaFiscalDeCompraDTO notaDTO);
        [OperationContract]
        NotaFiscalDeCompraDTO ConsultaNotaFiscalDeCompra(String sessionId, int id);
        [OperationContract]
        NotaFiscalDeCompraDTO ConsultaNotaFiscalDeCompraPelaChaveOuNumero(String sessionId, String chaveDeAcesso, int idFornecedor, int numeroDaNota, String serieDaNota);
        #endregion

        #region ClassificacaoExtraContabil
        [OperationContract]
        ClassificacaoExtraContabil ConsultaClassificacaoExtraContabil(String sessionId, int id);
        [OperationContract]
        IEnumerable<ClassificacaoExtraContabil> ListaClassificacoesExtraContabeis(String sessionId);
        [OperationContract]
        ClassificacaoExtraContabil SalvaClassificacaoExtraContabil(String sessionId, ClassificacaoExtraContabil classificacaoExtraContabil);
        [OperationContract]
        void ExcluiClassificacaoExtraContabil(String sessionId, ClassificacaoExtraContabil classificacaoExtraContabil);
        #endregion

        #region Relatórios de consolidação de informações de compras
        /// <summary>
        /// Each date comes with a Boolean saying whether to filter on it. The DateTime itself is
        /// not nullable, so it must be sent even when its flag is false.
        /// </summary>
        [OperationContract]
        List<ViewItemDeOrdemDeCompra> ListaItensDeOrdemDeCompra(String sessionId, Boolean filtraDataInicial, DateTime dataInicial, Boolean filtraDataFinal, DateTime dataFinal, Boolean comSaldo, Boolean semSaldo);
        [OperationContract]
        List<ItemDeNotaFiscalDeFornecedorProxy> ListaItensDeNotasFiscaisDeFornecedores(String sessionId, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// This report takes the same required date pair as the invoice-item listing.
        /// </summary>
        [OperationContract]
        List<CompraJMKDTO> ListaComprasDORNEVO(String sessionId, DateTime dataInicial, DateTime dataFinal);
        #endregion
    }
}
