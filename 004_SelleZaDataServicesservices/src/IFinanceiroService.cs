/*
 * Declares a WCF service contract for the financial back office: banks, clients and suppliers,
 * checking accounts, financial events, movements and transfers between accounts, balance
 * reconciliation, payables and their classes, payments, receivable classes, and service payment
 * authorizations. Every operation takes a sessionId string as its first argument, followed by ids,
 * filters or domain objects from the entity, bo, proxy and dto namespaces. The interface holds no
 * state and sets no call order of its own. Each method is an OperationContract, so its name and
 * parameter list are part of the wire contract that clients bind to.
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
    /// No Name or Namespace is given, so WCF exposes this contract under the interface name and its
    /// default namespace. Renaming the interface, a method or a parameter therefore changes what
    /// existing clients expect. WCF also rejects two operations with the same name, so an overload
    /// added here needs its own Name on its OperationContract.
    /// </summary>
    [ServiceContract]
    public interface IFinanceiroService
    {
        ///////////////////////////////////////////
        // Métodos de manutenção de bancos 
        ///////////////////////////////////////////
        [OperationContract]
        Banco ConsultaBanco(string sessionId, int id);
        /// <summary>
        /// IEnumerable&lt;Banco&gt; is sent as a serialized collection, so the client receives a
        /// materialized array or list, not a lazy sequence.
        /// </summary>
        [OperationContract]
        IEnumerable<Banco> ListaBancos(string sessionId);
        [OperationContract]
        Banco SalvaBanco(string sessionId, Banco banco);
        /// <summary>
        /// ExcluiBanco takes the whole Banco and reports its outcome as a bool.
        /// ExcluiClienteFornecedor, by contrast, takes only an id and returns nothing.
        /// </summary>
        [OperationContract]
        bool ExcluiBanco(string sessionId, Banco banco);
        /// <summary>
        /// UnicoCodigoDeBanco and UnicoNomeDeBanco take the full Banco, so the candidate record
        /// travels with the check rather than a single code or name value.
        /// </summary>
        [OperationContract]
        bool UnicoCodigoDeBanco(string sessionId, Banco banco);
        [OperationContract]
        bool UnicoNomeDeBanco(string sessionId, Banco banco);
        /////////////////////////////////////////////
        // Métodos de manutenção de cliente fornecedor
        /////////////////////////////////////////////
        [OperationContract]
        IdentificadorDTO SalvaClienteFornecedor(string sessionId, ClienteFornecedorBO clienteFornecedor);
        /// <summary>
        /// IsOneWay is not set, so this void operation is still request-reply: the caller waits for
        /// completion and receives any fault the service raises.
        /// </summary>
        [OperationContract]
        void ExcluiClienteFornecedor(string sessionId, int idClienteFornecedor);
        [OperationContract]
        List<ClienteFornecedorProxy> ListaClientesComVendasAFaturar(string sessionId, int idAnoAgricola);
        /// <summary>
        /// The whole batch of AtualizacaoDeEmailDTO items travels in one message, so a large list
        /// is bounded by the binding's maximum message size.
        /// </summary>
        [OperationContract]
        void AtualizaEmailsDeClientesFornecedores(string sessionId, List<AtualizacaoDeEmailDTO> atualizacoes);
        [OperationContract]
        List<ClienteFornecedorBO> ListaClientesFornecedores(string sessionId);
        [OperationContract]
        void AtualizaVinculosDeClientesComModeloDeNFDeServicos(string sessionId, int idModelo, IEnumerable<int> idsClientesVinculados);

        /////////////////////////////////////////////
        // Métodos de manutenção de conta corrente
        /////////////////////////////////////////////
        [OperationContract]
        List<ContaCorrenteBO> ListaContasCorrentes(string sessionId);
        [OperationContract]
        ContaCorrenteBO ConsultaContaCorrente(string sessionId, int idConta);
        [OperationContract]
        List<ContaCorrenteBO> ListaContasCorrentesBancariasAtivas(string sessionId);
        [OperationContract]
        List<ContaCorrenteBO> ListaContasCorrentesComContratoDeCobranca(string sessionId, int idEmpresa);
        [OperationContract]
        List<ContaCorrenteBO> ListaContasCorrentesParaDeposito(string sessionId, int idEmpresa);
        [OperationContract]
        bool ExcluiContaCorrente(string sessionId, int idConta);
        [OperationContract]
        ContaCorrenteBO SalvaContaCorrente(string sessionId, ContaCorrenteBO contaCorrente);
        /// <summary>
        /// idUsuario is passed separately from sessionId, so as far as the contract is concerned
        /// the two need not refer to the same user.
        /// </summary>
        [OperationContract]
        List<ContaCorrenteBO> ListaContasCorrentesPermitidas(string sessionId, int idUsuario);
        /// <summary>
        /// ConsultaLicencaCobranca returns a plain string keyed by the checking account id, and the
        /// contract gives it no structure.
        /// </summary>
        [OperationContract]
        string ConsultaLicencaCobranca(string sessionId, int idContaCorrente);
        
        /////////////////////////////////////////////
        // Métodos de manutenção de evento financeiro
        /////////////////////////////////////////////
        [OperationContract]
        EventoFinanceiro ConsultaEventoFinanceiro(string sessionId, int id);
        [OperationContract]
        IEnumerable<EventoFinanceiro> ListaEventosFinanceiros(string sessionId);
        /// <summary>
        /// ExcluiEventoFinanceiro has the same shape as ExcluiBanco: the whole entity goes in and a
        /// bool comes out.
        /// </summary>
        [OperationContract]
        bool ExcluiEventoFinanceiro(string sessionId, EventoFinanceiro evento);
        [OperationContract]
        EventoFinanceiro SalvaEventoFinanceiro(string sessionId, EventoFinanceiro evento);

        /////////////////////////////////////////////
        // Métodos da movimentacao
        /////////////////////////////////////////////
        [OperationContract]
        bool PossuiMovimentacaoFinanceiraDeSaldoInicial(string sessionId, int idContaCorrente);
        [OperationContract]
        List<MovimentacaoFinanceiraDTO.ApropriacaoDTO> ListaApropriacoesDeMovimentacao(string sessionId, int idLancamento);
        [OperationContract]
        TransferenciaEntreContasDTO ConsultaTransferenciaEntreContas(string sessionId, int idTransferencia);
        /// <summary>
        /// The last transfer is selected by a transfer type id plus origin and destination company
        /// ids. All three are required ints, so none of them can be left out.
        /// </summary>
        [OperationContract]
        TransferenciaEntreContasDTO ConsultaUltimaTransferenciaEntreContas(string sessionId, int idTipoDeTransferencia, int idEmpresaDeOrigem, int idEmpresaDeDestino);
        [OperationContract]
        MovimentacaoFinanceira SalvaNovaMovimentacaoFinanceira(string sessionId, MovimentacaoFinanceira movimentacao);
        [OperationContract]
        void SalvaTransferenciaEntreContas(string sessionId, TransferenciaEntreContasDTO transferencia);
        [OperationContract]
        void ExcluiTransferenciaEntreContas(string sessionId, int idTransferencia);
        [OperationContract]
        ExtratoDeContaCorrente MontaExtratoDeContaCorrente(string sessionId, FiltroDoExtratoDeContaCorrente filtro);
        [OperationContract]
        ConciliacaoDeSaldoDTO ConsultaConciliacaoDeSaldo(string sessionId, int idContaCorrente, int idUsuario);
        /// <summary>
        /// ConsultaConciliacaoDeSaldoPorData returns the same ConciliacaoDeSaldoDTO as the call
        /// above, but keyed by account and date instead of by account and idUsuario.
        /// </summary>
        [OperationContract]
        ConciliacaoDeSaldoDTO ConsultaConciliacaoDeSaldoPorData(string sessionId, int idContaCorrente, DateTime data);
        [OperationContract]
        ConciliacaoDeSaldoDTO SalvaConciliacaoDeSaldo(string sessionId, ConciliacaoDeSaldoDTO conciliacao);
        [OperationContract]
        List<ConciliacaoDeSaldoProxy> ListaConciliacoesDeSaldoDaConta(string sessionId, int idContaCorrente);
        [OperationContract]
        void ExcluiConciliacaoDeSaldo(string sessionId, int idConciliacao);

        /////////////////////////////////////////////
        // Métodos do títulos

        // Métodos de contas a pagar
        /////////////////////////////////////////////
        [OperationContract]
        ResumoDeContasAPagarDTO ListaResumoDeContasAPagar(string sessionId, int idEmpresa);
        /// <summary>
        /// ListaContasAPagar returns a single ContasAPagarDTO wrapper for the filter rather than a
        /// list of entities. ListaContasAPagarIdentificadas below returns ContaAPagar entities for
        /// a given set of ids.
        /// </summary>
        [OperationContract]
        ContasAPagarDTO ListaContasAPagar(string sessionId, FiltroContasAPagarDTO filtro);
        [OperationContract]
        List<ContaAPagar> ListaContasAPagarIdentificadas(string sessionId, IEnumerable<int> idsContasAPagar);
        [OperationContract]
        ContaAPagar SalvaContaAPagar(string sessionId, ContaAPagar contaAPagar);        
        /// <summary>
        /// SalvaContaAPagarParcelada takes one ContaAPagar together with a list of ParcelaDTO and
        /// the isDesdobramento flag, and returns a list of ContaAPagar, so one call can yield
        /// several payables.
        /// </summary>
        [OperationContract]
        List<ContaAPagar> SalvaContaAPagarParcelada(string sessionId, ContaAPagar contaAPagar, List<ParcelaDTO> parcelas, bool isDesdobramento);
        /// <summary>
        /// frequencia is free text, and recorrencia and parcelaInicial are plain ints; the contract
        /// puts no allowed set or range on any of them.
        /// </summary>
        [OperationContract]
        List<ContaAPagar> SalvaContaAPagarRecorrente(string sessionId, ContaAPagar contaAPagar, string frequencia, int recorrencia, int parcelaInicial);        
        /// <summary>
        /// Deletion is batched by id and returns nothing, so a failure can reach the caller only as
        /// a WCF fault.
        /// </summary>
        [OperationContract]
        void ExcluiContasAPagar(string sessionId, IEnumerable<int> idsContasAPagar);
        [OperationContract]
        ContaAPagar ConsultaContaAPagar(string sessionId, int id);
        [OperationContract]
        List<ContaAPagar> ListaContasAPagarAIxverenr(string sessionId, int idFornecedor);
        /// <summary>
        /// ListaContasAPagarAIxverenr above is keyed only by supplier. This variant also takes
        /// idEmpresa and wraps its result in a ContasAPagarParaIxverencaoDTO.
        /// </summary>
        [OperationContract]
        ContasAPagarParaIxverencaoDTO ListaContasAPagarComSaldoAIxverenr(string sessionId, int idEmpresa, int idFornecedor);
        [OperationContract]
        void AlteraDataDeVencimentoContasAPagar(string sessionId, List<int> idsContasSelecionadas, DateTime dataDeVencimento);
        [OperationContract]
        IEnumerable<ContaAPagar> ListaContasAPagarDeOrdemDeCompra(string sessionId, int idOrdem);
        /// <summary>
        /// ConsolidaContasAPagar sends the consolidated payable plus the ids of its source
        /// payables, and returns an IdentificadorDTO rather than the saved entity.
        /// </summary>
        [OperationContract]
        IdentificadorDTO ConsolidaContasAPagar(string sessionId, ContaAPagar contaConsolidada, List<int> idsContasDeOrigem);
        [OperationContract]
        IEnumerable<ContaAPagar> ListaContasPagasDaMovimentacao(string sessionId, int idMovimentacao);
        [OperationContract]
        void AlteraDataDeFluxoDeCaixaContaAPagar(string sessionId, int idContaAPagar, DateTime dataFluxoDeCaixa);
        [OperationContract]
        List<PrevisaoDeContaAPagarProxy> ListaPrevisoesDeFornecedor(string sessionId, int idFornecedor);
        [OperationContract]
        List<OrigemDeContaAPagarDTO> ListaOrigensDeContasAPagar(string sessionId, IEnumerable<int> idsContasAPagar);
        [OperationContract]
        void SalvaCodigoDeBarrasDeContaAPagar(string sessionId, int idContaAPagar, string codigoDeBarras);
        /// <summary>
        /// Each Dictionary&lt;int, string&gt; is serialized as a key/value collection. Keys are
        /// unique within a dictionary, so each id carries at most one value in tags1 and one in
        /// tags2.
        /// </summary>
        [OperationContract]
        void SalvaTagsDeContasAPagar(string sessionId, Dictionary<int, string> tags1, Dictionary<int, string> tags2);
        
        // Métodos de classes de conta a pagar
        [OperationContract]
        ClassesDeContasAPagarDTO CarregaFormularioDeClassesDeContasAPagar(string sessionId);        
        /// <summary>
        /// The class operations exchange the nested ClassesDeContasAPagarDTO.ClasseDTO, while
        /// CarregaFormularioDeClassesDeContasAPagar returns the enclosing DTO.
        /// </summary>
        [OperationContract]
        bool ExcluiClassesDeContasAPagar(string sessionId, ClassesDeContasAPagarDTO.ClasseDTO classeDTO);
        [OperationContract]
        bool UnicoNomeDeClasseDeContaAPagar(string sessionId, ClassesDeContasAPagarDTO.ClasseDTO classeDTO);
        [OperationContract]
        ClassesDeContasAPagarDTO.ClasseDTO SalvaClasseDeContaAPagar(string sessionId, ClassesDeContasAPagarDTO.ClasseDTO classeDTO);

        // Métodos de classes de contas a receber
        [OperationContract]
        ClassesDeContasAReceberDTO CarregaFormularioDeClassesDeContasAReceber(string sessionId);
        /// <summary>
        /// These operations mirror the payable-class operations one for one, using the nested
        /// ClassesDeContasAReceberDTO.ClasseDTO instead.
        /// </summary>
        [OperationContract]
        bool ExcluiClassesDeContasAReceber(string sessionId, ClassesDeContasAReceberDTO.ClasseDTO classeDTO);
        [OperationContract]
        bool UnicoNomeDeClasseDeContaAReceber(string sessionId, ClassesDeContasAReceberDTO.ClasseDTO classeDTO);
        [OperationContract]
        ClassesDeContasAReceberDTO.ClasseDTO SalvaClasseDeContaAReceber(string sessionId, ClassesDeContasAReceberDTO.ClasseDTO classeDTO);

        // Métodos de pagamento de títulos
        [OperationContract]
        PagamentoDeTitulosBO SalvaPagamentoDeTitulo(string sessionId, PagamentoDeTitulosBO lote);
        /// <summary>
        /// A payment is saved as a PagamentoDeTitulosBO lot but cancelled with a PagamentoDeTitulo
        /// entity, and the cancellation returns a list of ContaAPagar.
        /// </summary>
        [OperationContract]
        List<ContaAPagar> CancelaPagamentoDeTitulo(string sessionId, PagamentoDeTitulo pagamento);
        [OperationContract]
        bool IsPagamentoConsolidado(string sessionId, int idMovimentacaoFinanceira);
        [OperationContract]
        void SalvaBaixaDeContasAPagarContraAdiantamento(string sessionId, BaixaDeContasAPagarContraAdiantamentoBO formulario);
        /// <summary>
        /// Cancelling needs only the payment id, while saving takes the full
        /// BaixaDeContasAPagarContraAdiantamentoBO form.
        /// </summary>
        [OperationContract]
        void CancelaBaixaDeContasAPagarContraAdiantamento(string sessionId, int idPagamento);

        // Métodos de autorização de pagamento de serviços
        [OperationContract]
        IdentificadorDTO SalvaAutorizacaoDePagamentoDeServicos(string sessionId, AutorizacaoDePagamentoDeServicosBO autorizacao);
        [OperationContract]
        void CancelaAutorizacaoDePagamentoDeServicos(string sessionId, int idAutorizacao);
    }
}
