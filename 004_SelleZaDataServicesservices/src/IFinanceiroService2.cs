/*
 * Declares a second WCF service contract in the same namespace, covering receivables, collection
 * occurrences, collection return files, financial reports and advance accounts with their
 * advances. It follows the same convention: every operation takes a sessionId string first, then
 * ids, dates, filters or domain objects. Three report operations come in pairs, where a
 * ConsultaFiltroDefault call returns exactly the filter type that its matching query takes, so a
 * client can fetch a default filter, adjust it and send it back.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Domain.entity;
using Domain.bo;
using Domain.proxy;
using Domain.dto;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// Like IFinanceiroService, this contract has no explicit Name or Namespace, so WCF uses the
    /// interface name and rejects duplicate operation names. It is a separate contract, so clients
    /// need their own proxy for it.
    /// </summary>
    [ServiceContract]
    public interface IFinanceiroService2
    {
        /////////////////////////////////////////////
        // Métodos de títulos a receber
        /////////////////////////////////////////////
        [OperationContract]
        ResumoDeContasAReceberDTO ListaResumoDeContasAReceber(string sessionId, int idEmpresa);
        [OperationContract]
        List<ContaAReceber> ListaContasAReceber(string sessionId, FiltroContasAReceberDTO filtro);
        /// <summary>
        /// This call takes the same FiltroContasAReceberDTO as ListaContasAReceber, but returns
        /// ContaAReceberProxy objects instead of ContaAReceber entities.
        /// </summary>
        [OperationContract]
        List<ContaAReceberProxy> ListaContasAReceberProxy(string sessionId, FiltroContasAReceberDTO filtro);
        /// <summary>
        /// origem is a free string paired with idOrigem, and the contract does not fix which
        /// strings are allowed.
        /// </summary>
        [OperationContract]
        ContasAReceberDeOrigemIdentificadaDTO ConsultaContasAReceberDeOrigemIdentificada(string sessionId, string origem, int idOrigem);
        [OperationContract]
        List<ContaAReceber> ListaContasAReceberIdentificadas(string sessionId, IEnumerable<int> idsContasAReceber);
        [OperationContract]
        List<ContaAReceber> ListaContasAReceberEmAberto(string sessionId, int idEmpresa);
        [OperationContract]
        List<ContaAReceber> ListaContasAReceberDeFaturas(string sessionId, List<int> idsFaturas);
        [OperationContract]
        ContaAReceber SalvaContaAReceber(string sessionId, ContaAReceber contaAReceber);
        /// <summary>
        /// The parcelled and recurring saves use the parameter name contaAPagar for a
        /// ContaAReceber. WCF puts parameter names in the message, so renaming it changes the wire
        /// format for existing clients.
        /// </summary>
        [OperationContract]
        List<ContaAReceber> SalvaContaAReceberParcelada(string sessionId, ContaAReceber contaAPagar, List<ParcelaDTO> parcelas, bool isDesdobramento);
        [OperationContract]
        List<ContaAReceber> SalvaContaAReceberRecorrente(string sessionId, ContaAReceber contaAPagar, string frequencia, int recorrencia, int parcelaInicial);
        [OperationContract]
        void ExcluiContaAReceber(string sessionId, int idContaAReceber);
        [OperationContract]
        ContaAReceber ConsultaContaAReceber(string sessionId, int id);
        [OperationContract]
        IEnumerable<ContaAReceber> ListaContasRecebidasDaMovimentacao(string sessionId, int idMovimentacao);
        [OperationContract]
        RecebimentoDeTitulosBO SalvaRecebimentoDeTitulo(string sessionId, RecebimentoDeTitulosBO formulario);
        /// <summary>
        /// Cancellation takes a RecebimentoDeTitulo entity while saving uses the
        /// RecebimentoDeTitulosBO form, matching the payment operations, and it returns a list of
        /// ContaAReceber.
        /// </summary>
        [OperationContract]
        List<ContaAReceber> CancelaRecebimentoDeTitulo(string sessionId, RecebimentoDeTitulo recebimento);
        [OperationContract]
        bool IsRecebimentoConsolidado(string sessionId, int idMovimentacaoFinanceira);
        [OperationContract]
        List<ContaAReceber> SalvaBaixaDeContasAReceberPorContaDeAdiantamento(string sessionId, BaixaDeContaAReceberPorContaDeAdiantamentoDTO baixa);
        /// <summary>
        /// Unlike the payables counterpart, cancelling this write-off takes both idPagamento and
        /// idContaAReceber.
        /// </summary>
        [OperationContract]
        void CancelaBaixaDeContasAReceberPorContaDeAdiantamento(string sessionId, int idPagamento, int idContaAReceber);
        [OperationContract]
        void AlteraDataDeFluxoDeCaixaContaAReceber(string sessionId, int idContaAReceber, DateTime dataFluxoDeCaixa);
        /// <summary>
        /// A due-date change arrives as one AlteracaoDeVencimentoDeContasAReceber object, whereas
        /// the payables version takes a list of ids and a date.
        /// </summary>
        [OperationContract]
        void AlteraDataDeVencimentoContasAReceber(string sessionId, AlteracaoDeVencimentoDeContasAReceber alteracao);
        
        /////////////////////////////////////////////
        // Métodos de ocorrencia de cobrança
        /////////////////////////////////////////////
        [OperationContract]
        List<OcorrenciaDeCobrancaBO> ListaOcorrenciasDeCobranca(string sessionId, DateTime? dataInicial, DateTime? dataFinal);
        /// <summary>
        /// ListaOcorrenciasDeCobranca above takes two nullable DateTime bounds, so either end of
        /// the period may be sent as null. This lookup returns the same OcorrenciaDeCobrancaBO type
        /// by id.
        /// </summary>
        [OperationContract]
        OcorrenciaDeCobrancaBO ConsultaOcorrenciaDeCobranca(string sessionId, int idOcorrencia);

        /////////////////////////////////////////////
        // Métodos de arquivo de cobrança
        /////////////////////////////////////////////
        [OperationContract]
        void SalvaArquivoDeRetornoDeCobranca(string sessionId, ArquivoDeRetornoDeCobrancaDTO arquivo);
        /// <summary>
        /// The name check and the sequence check both take idContaCorrente alongside the tested
        /// value, so each lookup is scoped per checking account.
        /// </summary>
        [OperationContract]
        bool ExisteNomeDeArquivoDeRetornoDeCobranca(string sessionId, int idContaCorrente, string nome);
        [OperationContract]
        bool ExisteSequenciaDeArquivoDeRetornoDeCobranca(string sessionId, int idContaCorrente, int sequencia);

        /////////////////////////
        // Relatórios financeiros
        /////////////////////////
        [OperationContract]
        RelatorioDeContasAPagareReceberDTO MontaRelatorioDeContasAPagarEReceber(string sessionId, List<int> idsEmpresas);
        [OperationContract]
        FiltroDeContasAPagarPorVencimentoDTO ConsultaFiltroDefaultContasAPagarPorVencimento(string sessionId);
        [OperationContract]
        ContasAPagarPorVencimentoDTO ConsultaContasAPagarPorVencimento(string sessionId, FiltroDeContasAPagarPorVencimentoDTO filtro);
        [OperationContract]
        FiltroRelatorioConsolidadoMovimentacaoFinanceiraDTO ConsultaFiltroDefaultRelatorioConsolidadoMovimentacaoFinanceiraDTO(string sessionId);
        [OperationContract]
        RelatorioConsolidadoMovimentacaoFinanceiraDTO ConsultaRelatorioConsolidadoMovimentacaoFinanceiraDTO(string sessionId, FiltroRelatorioConsolidadoMovimentacaoFinanceiraDTO filtro);
        [OperationContract]
        FiltroDoRazaoDeClienteFornecedor ConsultaFiltroDefaultRazaoClienteFornecedor(string sessionId);
        [OperationContract]
        RazaoDeClienteFornecedor ConsultaRazaoClienteFornecedor(string sessionId, FiltroDoRazaoDeClienteFornecedor filtro);
        /// <summary>
        /// This returns the nested MovimentacaoFinanceiraDTO.ItemDTO, from the same outer DTO whose
        /// ApropriacaoDTO list IFinanceiroService returns per lancamento.
        /// </summary>
        [OperationContract]
        MovimentacaoFinanceiraDTO.ItemDTO ConsultaMovimentacaoFinanceira(string sessionId, int idMovimentacao);

        //////////////////////////////
        // Métodos de adiantamento
        //////////////////////////////
        [OperationContract]
        List<ContaDeAdiantamento> ListaContasDeAdiantamento(string sessionId);
        /// <summary>
        /// Besides the session id, the only input is a reference date, and the result is a list of
        /// SaldoDeAdiantamentoDTO.
        /// </summary>
        [OperationContract]
        List<SaldoDeAdiantamentoDTO> ListaSaldosDeAdiantamentos(string sessionId, DateTime dataDeReferencia);
        [OperationContract]
        List<Adiantamento> ListaAdiantamentos(string sessionId, int idContaDeAdiantamento);
        [OperationContract]
        ContaDeAdiantamento ConsultaContaDeAdiantamento(string sessionId, int id);
        [OperationContract]
        ContaDeAdiantamento SalvaContaDeAdiantamento(string sessionId, ContaDeAdiantamento conta);
        [OperationContract]
        void ExcluiContaDeAdiantamento(string sessionId, int idConta);
        [OperationContract]
        Adiantamento SalvaAdiantamento(string sessionId, Adiantamento adiantamento);
        [OperationContract]
        Adiantamento ConsultaAdiantamento(string sessionId, int idAdiantamento);
        /// <summary>
        /// ExcluiAdiantamento takes the whole Adiantamento, while ExcluiContaDeAdiantamento above
        /// takes only the id.
        /// </summary>
        [OperationContract]
        void ExcluiAdiantamento(string sessionId, Adiantamento adiantamento);
        [OperationContract]
        void BaixaAdiantamentos(string sessionId, BaixaDeAdiantamentos baixa);
        /// <summary>
        /// Looks up a single ContaDeAdiantamento by the pair of company id and holder id.
        /// </summary>
        [OperationContract]
        ContaDeAdiantamento ConsultaContaDeAdiantamentoPorEmpresaETitular(string sessionId, int idEmpresa, int idTitular);        
    }
}
