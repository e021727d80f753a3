/*
 * Declares the WCF contract for stock operations. Its regions cover groups, items, units of
 * measure, storage locations, reports, balances, material requisitions, withdrawals and returns,
 * movements, lots, adjustments, transfers, stock cards, advances, grain processing and technical
 * losses. Every operation takes a sessionId string as its first parameter, so a client needs a
 * session value before any call. Several regions share one shape: a Lista call returns BO, proxy
 * or DTO lists, a Salva call takes a whole object, and an Exclui call takes an integer id. The
 * interface holds signatures only, so any rule on the data lives in the implementing class.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Domain.bo;
using Domain.entity;
using Domain.dto;
using Domain.proxy;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// ServiceContract and OperationContract make these methods the service's wire contract. WCF
    /// builds the default action and message element names from the interface, method and parameter
    /// names, so renaming any of them breaks clients built against the old contract.
    /// </summary>
    [ServiceContract]
    public interface IEstoquesService
    {
        #region Grupos de estoque

        [OperationContract]
        List<GrupoDeEstoqueBO> ListaGruposDeEstoque(string sessionId);
        
        /// <summary>
        /// Several BO saves here return an IdentificadorDTO. Entity saves such as
        /// SalvaMovimentoDeEstoque and SalvaAdiantamento return the entity type, and others, such
        /// as SalvaRetiradaDeEstoque, return void.
        /// </summary>
        [OperationContract]
        IdentificadorDTO SalvaGrupoDeEstoque(string sessionId, GrupoDeEstoqueBO grupo);
        
        /// <summary>
        /// No operation sets IsOneWay, so void operations like this one are still request-reply:
        /// the caller waits for the service to finish and receives any fault it raises.
        /// </summary>
        [OperationContract]
        void ExcluiGrupoDeEstoque(string sessionId, int idGrupo);

        #endregion

        #region Itens de estoque
        
        [OperationContract]
        List<ItemDeEstoqueBO> ListaItensDeEstoque(string sessionId);

        [OperationContract]
        List<ItemDeEstoqueBO> ListaItensDeEstoqueDoGrupo(string sessionId, int idGrupo);

        [OperationContract]
        void ExcluiItemDeEstoque(string sessionId, int idItem);

        [OperationContract]
        IdentificadorDTO SalvaItemDeEstoque(string sessionId, ItemDeEstoqueBO item);

        [OperationContract]
        List<ItemDeEstoqueBO> ListaProdutosNaoAgricolas(string sessionId);

        #endregion

        #region Unidades de medida
        
        [OperationContract]
        List<UnidadeDeMedidaBO> ListaUnidadesDeMedida(string sessionId);

        [OperationContract]
        IdentificadorDTO SalvaUnidadeDeMedida(string sessionId, UnidadeDeMedidaBO unidade);

        [OperationContract]
        void ExcluiUnidadeDeMedida(string sessionId, int idUnidade);

        [OperationContract]
        UnidadesDeMedidaDeFornecedorDTO ListaUnidadesDeMedidaDeFornecedor(string sessionId, int idFornecedor);

        /// <summary>
        /// Takes one nested UnidadesDeMedidaDeFornecedorDTO.Item rather than the whole DTO that
        /// ListaUnidadesDeMedidaDeFornecedor returns, so a client editing several entries calls
        /// this once per entry.
        /// </summary>
        [OperationContract]
        void SalvaUnidadeDeMedidaDeFornecedor(string sessionId, UnidadesDeMedidaDeFornecedorDTO.Item unidade);

        #endregion

        #region Locais de armazenagem

        [OperationContract]
        List<LocalDeArmazenagemBO> ListaLocaisDeArmazenagem(string sessionId);

        [OperationContract]
        List<LocalDeArmazenagemBO> ListaLocaisDeArmazenagemPermitidos(string sessionId);

        [OperationContract]
        IdentificadorDTO SalvaLocalDeArmazenagem(string sessionId, LocalDeArmazenagemBO localDeArmazenagem);

        /// <summary>
        /// This is the only delete in this contract with a result; every other Exclui operation
        /// returns void, so callers here read the bool as well as handle faults.
        /// </summary>
        [OperationContract]
        bool ExcluiLocalDeArmazenagem(string sessionId, int idLocal);

        #endregion

        #region Relatórios

        [OperationContract]
        RelatorioDeEstoqueDTO ConsultaRelatorioDeEstoque(string sessionId, FiltroDoRelatorioDeEstoqueDTO filtro);

        /// <summary>
        /// Takes any number of storage-location ids but only one item id and one reference date, so
        /// each call covers a single item across the chosen locations.
        /// </summary>
        [OperationContract]
        List<SaldoEmEstoquePorLocalDTO> ListaSaldosEmEstoquePorLocal(string sessionId, IEnumerable<int> idsLocaisDeArmazenagem, int idItemDeEstoque, DateTime dataDeReferencia);

        #endregion

        #region Saldos de estoque

        [OperationContract]
        void SalvaImplantacaoDeEstoque(string sessionId, ImplantacaoDeEstoqueDTO implantacao);

        /// <summary>
        /// A balance is addressed by location, item and lot. numeroDoLote is a string, the same
        /// type the lists in the Lotes region return.
        /// </summary>
        [OperationContract]
        SaldoDeEstoqueBO ConsultaSaldoAtual(string sessionId, int idLocal, int idItem, string numeroDoLote);

        [OperationContract]
        List<SaldoDeEstoqueBO> ListaSaldosDeEstoqueDoItem(string sessionId, int idItem, DateTime dataReferencia);
        
        #endregion

        #region Requisições de material

        [OperationContract]
        RequisicaoDeMaterialBO ConsultaRequisicaoDeMaterial(string sessionId, int idRequisicao);

        [OperationContract]
        List<RequisicaoDeMaterialProxy> ListaRequisicoesDeMateriais(string sessionId, FiltroDeRequisicoesDeMateriaisDTO filtro);

        [OperationContract]
        IdentificadorDTO SalvaRequisicaoDeMaterial(string sessionId, RequisicaoDeMaterialBO requisicao);

        [OperationContract]
        void ExcluiRequisicaoDeMaterial(string sessionId, int idRequisicao);

        /// <summary>
        /// Unlike ExcluiRequisicaoDeMaterial, this takes a set of movement ids alongside the
        /// requisition id, so it targets chosen movements of one requisition instead of the whole
        /// requisition.
        /// </summary>
        [OperationContract]
        void ExcluiMovimentosDeRequisicaoDeMaterial(string sessionId, int idRequisicao, IEnumerable<int> idsMovimentos);
        
        /// <summary>
        /// Aprova, Encerra and Reabre share the same signature and return void, so a client learns
        /// of a refused state change only through a fault.
        /// </summary>
        [OperationContract]
        void AprovaRequisicaoDeMaterial(string sessionId, int idRequisicao);
        
        [OperationContract]
        void EncerraRequisicaoDeMaterial(string sessionId, int idRequisicao);

        [OperationContract]
        void ReabreRequisicaoDeMaterial(string sessionId, int idRequisicao);

        [OperationContract]
        List<string> ListaNomesDeRequisitantes(string sessionId);

        #endregion

        #region Retiradas e devoluções

        [OperationContract]
        void SalvaRetiradaDeEstoque(string sessionId, RetiradaDeMaterialBO retirada);
        
        [OperationContract]
        void SalvaDevolucaoDeEstoque(string sessionId, DevolucaoDeMaterialBO devolucao);

        #endregion

        #region Movimentos de estoque

        [OperationContract]
        List<MovimentoDeEstoque> ListaRetiradasSemRequisicao(string sessionId, int idItem, int idLocal);

        [OperationContract]
        MovimentoDeEstoque ConsultaMovimentoDeEstoque(string sessionId, int id);

        /// <summary>
        /// Returns a MovimentoDeEstoque rather than an IdentificadorDTO. nomeDaTela and
        /// tipoDeTransacao are plain strings, so the contract itself puts no check on their values.
        /// </summary>
        [OperationContract]
        MovimentoDeEstoque SalvaMovimentoDeEstoque(string sessionId, MovimentoDeEstoque movimento,
                                                   string nomeDaTela, string tipoDeTransacao);

        [OperationContract]
        List<MovimentoDeEstoqueProxy> ListaMovimentosDeEstoquePorPeriodo(string sessionId, DateTime dataInicial, DateTime dataFinal);

        #endregion

        #region Lotes

        [OperationContract]
        List<string> ListaLotesDoLocalEItem(string sessionId, int idLocalDeArmazenagem, int idItemDeEstoque);

        [OperationContract]
        List<string> ListaLotesDoItem(string sessionId, int idItemDeEstoque);

        #endregion

        #region Ajustes de estoque

        [OperationContract]
        AjusteDeEstoque ConsultaAjusteDeEstoque(string sessionId, int id);

        [OperationContract]
        void SalvaAjusteDeEstoque(string sessionId, AjusteDeEstoque ajuste);

        [OperationContract]
        void ExcluiAjusteDeEstoque(string sessionId, int id);

        #endregion

        #region Transferencias de estoque

        [OperationContract]
        TransferenciaDeEstoqueBO ConsultaTransferenciaDeEstoque(string sessionId, int idTransferencia);

        [OperationContract]
        void SalvaTransferenciaDeEstoque(string sessionId, TransferenciaDeEstoqueBO transferencia);

        [OperationContract]
        void ExcluiTransferenciaDeEstoque(string sessionId, int idTransferencia);

        #endregion

        #region Fichas de Estoque

        [OperationContract]
        List<FichaDeEstoqueProxy> ListaFichasDeEstoqueProxy(string sessionId);

        /// <summary>
        /// Both dates are nullable, so either may be sent as null. The location and item ids are
        /// non-nullable ints, and the lot is a string.
        /// </summary>
        [OperationContract]
        FichaDeEstoque ConsultaFichaDeEstoque(string sessionId, DateTime? dataInicial, DateTime? dataFinal, 
                                              int idLocalDeArmazenagem, int idItemDeEstoque, string numeroDoLote);

        /// <summary>
        /// Has the same parameters and return type as ConsultaFichaDeEstoque, so a client can move
        /// from consulting a stock card to recalculating it with the same arguments.
        /// </summary>
        [OperationContract]
        FichaDeEstoque RecalculaFichaDeEstoque(string sessionId, DateTime? dataInicial, DateTime? dataFinal,
                                               int idLocalDeArmazenagem, int idItemDeEstoque, string numeroDoLote);

        #endregion

        #region Adiantamentos

        [OperationContract]
        Adiantamento SalvaAdiantamento(string sessionId, Adiantamento adiantamento);

        #endregion

        #region Beneficiamento de grãos

        [OperationContract]
        List<BeneficiamentoProxy> ListaBeneficiamentos(string sessionId, DateTime? dataInicial, DateTime? dataFinal);

        [OperationContract]
        BeneficiamentoBO ConsultaBeneficiamento(string sessionId, int idBeneficiamento);

        [OperationContract]
        IdentificadorDTO SalvaBeneficiamento(string sessionId, BeneficiamentoBO beneficiamento);

        [OperationContract]
        void ExcluiBeneficiamento(string sessionId, int idBeneficiamento);

        #endregion

        #region Quebras Técnicas

        [OperationContract]
        List<QuebraTecnicaBO> ListaQuebrasTecnicas(string sessionId, DateTime? dataInicial, DateTime? dataFinal);

        [OperationContract]
        void SalvaLancamentoDeQuebrasTecnicas(string sessionId, LancamentoDeQuebrasTecnicasDTO lancamento);

        /// <summary>
        /// Takes a List of ids, so several technical losses go in one call, unlike the single-id
        /// deletes elsewhere in this contract.
        /// </summary>
        [OperationContract]
        void ExcluiQuebrasTecnicas(string sessionId, List<int> idsQuebrasTecnicas);

        #endregion
    }
}
