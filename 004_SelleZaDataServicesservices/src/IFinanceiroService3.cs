/*
 * Declares a WCF service contract for financial work: supplier payment and cash-flow reports with
 * their saved filters, federation units and municipalities, financial movements, payroll, bank
 * slips, currencies and exchange fixing, receipts, payment-term bands, payment authorizations, and
 * loan and financing contracts. Each operation takes a sessionId string first, then ids, filter
 * DTOs or entities. Arguments and results cross the wire through WCF serialization, so every DTO,
 * BO, proxy and entity type named here must be serializable. Objects a client gets back are new
 * deserialized copies. The contract itself imposes no order of calls.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.type;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// With no Name or Namespace set, WCF publishes the contract under the interface name and its
    /// default namespace, so renaming the interface changes what generated clients bind to.
    /// </summary>
    [ServiceContract]
    public interface IFinanceiroService3
    {
        /// <summary>
        /// Operation names default to method names, and WCF refuses two operations with the same
        /// name in one contract, so any overload added here needs an explicit Name; renaming a
        /// method breaks clients built from the published contract.
        /// </summary>
        [OperationContract]
        List<PagamentoAFornecedorDTO> MontaRelatorioDePagamentosAFornecedores(string sessionId, string nomeEmpresa, DateTime dataInicial, DateTime dataFinal);

        [OperationContract]
        FiltroFluxoDeCaixaDTO MontaFiltroFluxoDeCaixa(string sessionId);

        [OperationContract]
        FluxoDeCaixaDTO MontaFluxoDeCaixaProjetado(string sessionId, FiltroDoFluxoDeCaixaProjetadoDTO filtro);
        
        [OperationContract]
        List<FiltroDeFluxoDeCaixa> ListaFiltrosDeFluxoDeCaixa(string sessionId);

        /// <summary>
        /// Returns proxy objects, while ListaFiltrosDeFluxoDeCaixa returns entities; both arrive by
        /// value, so edits a client makes to the items stay local to the client.
        /// </summary>
        [OperationContract]
        List<FiltroDeFluxoDeCaixaProxy> ListaFiltrosDoFluxoDeCaixaProjetado(string sessionId);

        [OperationContract]
        FiltroDeFluxoDeCaixa ConsultaFiltroDeFluxoDeCaixa(string sessionId, string nome);

        /// <summary>
        /// Takes the same FiltroFluxoDeCaixaDTO type that MontaFiltroFluxoDeCaixa returns and
        /// MontaFluxoDeCaixaLayout2 consumes; the projected variant below pairs instead with
        /// MontaFluxoDeCaixaProjetado's filter type.
        /// </summary>
        [OperationContract]
        void SalvaFiltroDoFluxoDeCaixa(string sessionId, FiltroFluxoDeCaixaDTO filtro);

        [OperationContract]
        void SalvaFiltroDoFluxoDeCaixaProjetado(string sessionId, FiltroDoFluxoDeCaixaProjetadoDTO filtro);

        /// <summary>
        /// Deletes by integer id, whereas ConsultaFiltroDeFluxoDeCaixa looks a filter up by its
        /// name string.
        /// </summary>
        [OperationContract]
        void ExcluiFiltroDeFluxoDeCaixa(string sessionId, int idFiltro);

        [OperationContract]
        FluxoDeCaixaLayout2DTO MontaFluxoDeCaixaLayout2(string sessionId, FiltroFluxoDeCaixaDTO filtro);
        
        [OperationContract]
        FluxoDeCaixaRealizadoBO ConsultaFluxoDeCaixaRealizado(string sessionId, FiltroDoFluxoDeCaixaRealizadoDTO filtro);

        /// <summary>
        /// Both flags are plain bools, so a client always sends a value for each; the contract sets
        /// no rule for the case where both are false.
        /// </summary>
        [OperationContract]
        ContasAPagarPorFornecedorDTO ListaContasAPagarPorFornecedor(string sessionId, bool previsao, bool titulo);

        [OperationContract]
        ContasAReceberPorClienteDTO ListaContasAReceberPorCliente(string sessionId, bool previsao, bool titulo);

        [OperationContract]
        List<SaldoDeAdiantamentoDTO> MontaRelatorioDeAdiantamentosDeClientes(string sessionId, DateTime dataDeReferencia);

        [OperationContract]
        decimal ConsultaSaldoDeAdiantamentosDeCliente(string sessionId, int idEmpresa, int idCliente);

        [OperationContract]
        List<UnidadeDaFederacao> ListaUnidadesDaFederacao(string sessionId);

        [OperationContract]
        UnidadeDaFederacao ConsultaUnidadeDaFederacao(string sessionId, int idUnidadeDaFederacao);

        /// <summary>
        /// The saved UnidadeDaFederacao comes back as a new deserialized object and the client's
        /// argument is not updated, so callers should replace their copy with the result.
        /// </summary>
        [OperationContract]
        UnidadeDaFederacao SalvaUnidadeDaFederacao(string sessionId, UnidadeDaFederacao unidadeDaFederacao);

        /// <summary>
        /// Takes the whole entity, serialized in full, unlike the id-based deletes such as
        /// ExcluiMoeda.
        /// </summary>
        [OperationContract]
        void ExcluiUnidadeDaFederacao(string sessionId, UnidadeDaFederacao unidadeDaFederacao);

        [OperationContract]
        List<Municipio> ListaMunicipios(string sessionId);

        [OperationContract]
        List<MunicipioBO> ListaMunicipiosBO(string sessionId);

        [OperationContract]
        Municipio ConsultaMunicipio(string sessionId, int idMunicipio);

        /// <summary>
        /// The IBGE code is passed as a string, so a code with leading zeros reaches the service
        /// unchanged.
        /// </summary>
        [OperationContract]
        Municipio ConsultaMunicipioPeloCodigoIBGE(string sessionId, string codigoIBGE);

        [OperationContract]
        Municipio SalvaMunicipio(string sessionId, Municipio municipio);

        [OperationContract]
        void ExcluiMunicipio(string sessionId, Municipio municipio);

        /// <summary>
        /// All the statement entries travel in one message together with the account id, so a very
        /// long list is bounded by the binding's message size limits.
        /// </summary>
        [OperationContract]
        List<MovimentacaoFinanceira> ListaMovimentacoesFinanceirasCorrespondentes(string sessionId, int idContaCorrente, List<LancamentoBancarioDTO> lancamentosBancarios);

        /// <summary>
        /// situacao is a free string in the contract, so nothing at this layer restricts which
        /// values a client sends.
        /// </summary>
        [OperationContract]
        void AlteraSituacaoDeMovimentacaoFinanceira(string sessionId, int idMovimentacao, string situacao, string numeroDoDocumentoBancario);

        [OperationContract]
        void AlteraVencimentoDeMovimentacaoFinanceira(string sessionId, int idMovimentacao, DateTime novoVencimento);

        [OperationContract]
        void AlteraDataDeMovimentacaoFinanceira(string sessionId, int idMovimentacao, DateTime novaData);

        [OperationContract]
        MovimentacaoFinanceira SalvaMovimentacaoFinanceira(string sessionId, MovimentacaoFinanceira movimentacao);

        [OperationContract]
        MovimentacaoFinanceira ConsultaMovimentacaoFinanceira(string sessionId, int idMovimentacao);

        [OperationContract]
        void ExcluiMovimentacaoFinanceira(string sessionId, int idMovimentacao);

        [OperationContract]
        void VinculaConciliacaoFinanceira(string sessionId, int idMovimentacao, int idConciliacao);
        
        [OperationContract]
        List<DateTime> ListaDatasDeFolhasDePagamento(string sessionId);

        [OperationContract]
        List<FolhaDePagamentoProxy> ListaFolhasDePagamento(string sessionId, DateTime dataDeReferencia);

        [OperationContract]
        FolhaDePagamento ConsultaFolhaDePagamento(string sessionId, int id);

        [OperationContract]
        FolhaDePagamento SalvaFolhaDePagamento(string sessionId, FolhaDePagamento folha);

        [OperationContract]
        void ExcluiFolhaDePagamento(string sessionId, int id);

        [OperationContract]
        List<EventoDeFolhaDePagamentoDTO> ListaEventosDeFolhaDePagamento(string sessionId);

        [OperationContract]
        EventoDeFolhaDePagamentoDTO ConsultaEventoDeFolhaDePagamento(string sessionId, int id);

        [OperationContract]
        EventoDeFolhaDePagamentoDTO SalvaEventoDeFolhaDePagamento(string sessionId, EventoDeFolhaDePagamentoDTO evento);

        [OperationContract]
        void ExcluiEventoDeFolhaDePagamento(string sessionId, int id);

        [OperationContract]
        List<ParametroDeFolhaDePagamento> ListaParametrosDeFolhaDePagamento(string sessionId);

        [OperationContract]
        ParametroDeFolhaDePagamento ConsultaParametroDeFolhaDePagamento(string sessionId, int id);

        [OperationContract]
        ParametroDeFolhaDePagamento SalvaParametroDeFolhaDePagamento(string sessionId, ParametroDeFolhaDePagamento parametro);

        [OperationContract]
        void ExcluiParametroDeFolhaDePagamento(string sessionId, int id);

        /// <summary>
        /// Each of the three Gera operations takes a list of source ids plus an idContaCorrente and
        /// returns the generated BoletoBancario list; they differ only in which kind of document
        /// the ids refer to.
        /// </summary>
        [OperationContract]
        List<BoletoBancario> GeraBoletosBancariosAPartirDeNotasFiscais(string sessionId, List<int> idsNotasFiscais, int idContaCorrente);

        [OperationContract]
        List<BoletoBancario> GeraBoletosBancariosAPartirDeFaturas(string sessionId, List<int> idsFaturas, int idContaCorrente);

        [OperationContract]
        List<BoletoBancario> GeraBoletosBancariosAPartirDeContasAReceber(string sessionId, List<int> idsContasAReceber, int idContaCorrente);

        [OperationContract]
        List<BoletoBancario> ListaBoletosDeContasAReceber(string sessionId, List<int> idsContasAReceber);

        /// <summary>
        /// The account is identified here by its number as a string, not by the int idContaCorrente
        /// the Gera operations use.
        /// </summary>
        [OperationContract]
        List<BoletoBancario> ListaBoletosBancariosPeloNossoNumero(string sessionId, List<string> nossosNumeros, string numeroDaContaCorrente);

        /// <summary>
        /// idContaAReceber is nullable, so a client may send null for it; the contract does not
        /// state how the service treats null.
        /// </summary>
        [OperationContract]
        BoletoBancario ConsultaBoletoBancarioPeloNossoNumero(string sessionId, string nossoNumero, int? idContaAReceber);

        [OperationContract]
        void RegistraEnvioDeBoletosBancarios(string sessionId, List<int> idsContasAReceber);

        [OperationContract]
        void AjustaNossoNumeroDosBoletosBancarios(string sessionId, int idContaCorrente);

        [OperationContract]
        List<Moeda> ListaMoedas(string sessionId);

        [OperationContract]
        List<ValorDeMoeda> ListaValoresDeMoeda(string sessionId, int idMoeda, int ano, int mes);

        [OperationContract]
        ValorDeMoeda ConsultaValorDeMoeda(string sessionId, int idMoeda, DateTime data);

        /// <summary>
        /// Has the same signature as ConsultaValorDeMoeda and differs only by operation name, so a
        /// DateTime argument fits both and callers must choose the right one by name.
        /// </summary>
        [OperationContract]
        ValorDeMoeda ConsultaValorDeMoedaDataExata(string sessionId, int idMoeda, DateTime data);

        /// <summary>
        /// Returns an IdentificadorDTO rather than the saved Moeda, so a client that needs other
        /// stored values has to query them again.
        /// </summary>
        [OperationContract]
        IdentificadorDTO SalvaMoeda(string sessionId, Moeda moeda);

        [OperationContract]
        void ExcluiMoeda(string sessionId, int id);

        [OperationContract]
        IdentificadorDTO SalvaValorDeMoeda(string sessionId, ValorDeMoeda valorDeMoeda);

        [OperationContract]
        void ExcluiValorDeMoeda(string sessionId, int id);

        [OperationContract]
        DocumentoEmMoedaEstrangeira ConsultaDocumentoEmMoedaEstrangeiraPorTipo(string sessionId, string tipoDeDocumento, int idDocumento);

        [OperationContract]
        List<DocumentoEmMoedaEstrangeira> ListaDocumentosEmMoedaEstrangeira(string sessionId, string tipoDeDocumento, List<int> idsDocumentos);

        [OperationContract]
        void SalvaFixacaoDeCambio(string sessionId, FixacaoDeCambioBO fixacao);
        
        /// <summary>
        /// Keyed by a document-type string plus a list of ids, the same pair
        /// ListaDocumentosEmMoedaEstrangeira takes.
        /// </summary>
        [OperationContract]
        void CancelaFixacaoDeCambio(string sessionId, string tipoDeDocumento, List<int> idsDocumentos);

        [OperationContract]
        Recibo ConsultaRecibo(string sessionId, string origem, int idOrigem);

        [OperationContract]
        Recibo SalvaRecibo(string sessionId, Recibo recibo);

        [OperationContract]
        void ExcluiRecibo(string sessionId, int idRecibo);

        [OperationContract]
        List<FaixaDePrazoDePagamentoBO> ListaFaixasDePrazosDePagamento(string sessionId);

        [OperationContract]
        FaixaDePrazoDePagamentoBO ConsultaFaixaDePrazoDePagamento(string sessionId, int idFaixa);

        [OperationContract]
        FaixaDePrazoDePagamentoBO SalvaFaixaDePrazoDePagamento(string sessionId, FaixaDePrazoDePagamentoBO faixa);

        [OperationContract]
        void ExcluiFaixaDePrazoDePagamento(string sessionId, int idFaixa);

        [OperationContract]
        List<ContaAPagarComOrigensDTO> ListaContasAPagarComOrigens(string sessionId);

        [OperationContract]
        List<ContaAReceberComOrigensDTO> ListaContasAReceberComOrigens(string sessionId);

        [OperationContract]
        SubstituicaoDeBaixasDTO ConsultaSubstituicaoDeBaixas(string sessionId, int idFornecedor);

        /// <summary>
        /// Exclusions and inclusions arrive together in one request, using the nested Baixa type of
        /// the container that ConsultaSubstituicaoDeBaixas returns for one fornecedor id.
        /// </summary>
        [OperationContract]
        void SalvaSubstituicaoDeBaixas(string sessionId, IEnumerable<SubstituicaoDeBaixasDTO.Baixa> baixasAExcluir, IEnumerable<SubstituicaoDeBaixasDTO.Baixa> baixasAIncluir);

        [OperationContract]
        List<CategoriaDeClienteFornecedorBO> ListaCategoriasDeClientesFornecedores(string sessionId);

        [OperationContract]
        CategoriaDeClienteFornecedorBO ConsultaCategoriaDeClienteFornecedor(string sessionId, int idCategoria);

        [OperationContract]
        IdentificadorDTO SalvaCategoriaDeClienteFornecedor(string sessionId, CategoriaDeClienteFornecedorBO categoria);

        [OperationContract]
        void ExcluiCategoriaDeClienteFornecedor(string sessionId, int idCategoria);

        [OperationContract]
        AutorizacoesDePagamentoTree CarregaArvoreDeAutorizacoesDePagamento(string sessionId);

        [OperationContract]
        List<AutorizacaoDePagamentoProxy> ListaAutorizacoesDePagamento(string sessionId, DateTime dataInicial, DateTime dataFinal);

        [OperationContract]
        AutorizacaoDePagamentoBO ConsultaAutorizacaoDePagamento(string sessionId, int idAutorizacao);

        [OperationContract]
        IdentificadorDTO SalvaAutorizacaoDePagamento(string sessionId, AutorizacaoDePagamentoBO autorizacao);

        [OperationContract]
        void ExcluiAutorizacoesDePagamento(string sessionId, List<int> idsAutorizacoes);

        /// <summary>
        /// Like DesautorizaPagamentos below, takes a list of ids so one call acts on many
        /// authorizations at once.
        /// </summary>
        [OperationContract]
        void AutorizaPagamentos(string sessionId, List<int> idsAutorizacoes);

        [OperationContract]
        void DesautorizaPagamentos(string sessionId, List<int> idsAutorizacoes);

        /// <summary>
        /// idAutorizacaoADesconsiderar is a plain int, not nullable, so a client with nothing to
        /// leave out must still send an int value.
        /// </summary>
        [OperationContract]
        ProjecaoDeSaldoEmContaCorrenteDTO ConsultaProjecaoDeSaldoEmContaCorrente(string sessionId, DateTime dataDeReferencia, int idContaCorrente, int idAutorizacaoADesconsiderar);

        [OperationContract]
        BalancoFinanceiroBO ConsultaBalancoFinanceiro(string sessionId, FiltroDoBalancoFinanceiroDTO filtro);

        [OperationContract]
        ContratosDeMutuoContainerDTO ListaContratosDeMutuo(string sessionId);

        [OperationContract]
        IdentificadorDTO SalvaContratoDeMutuo(string sessionId, ContratoDeMutuoDTO contrato);

        [OperationContract]
        void ExcluiContratoDeMutuo(string sessionId, int idContrato);

        [OperationContract]
        ContasAPagarVinculadasAContasAReceberDTO EmiteRelatorioDeContasAPagarVinculadasAContasAReceber(string sessionId, FiltroDeContasAPagarVinculadasAContasAReceberDTO filtro);

        [OperationContract]
        List<ContratoDeFinanciamentoDTO> ListaContratosDeFinanciamentoDaEmpresaEFornecedor(string sessionId, int idEmpresa, int idFornecedor);

        /// <summary>
        /// Creates the contract from the DTO and links the listed payables in one call, while
        /// VinculaContasAPagarAContratoDeFinanciamento links payables to an already existing
        /// contract by its id.
        /// </summary>
        [OperationContract]
        void CriaContratoDeFinanciamentoEVinculaContasAPagar(string sessionId, ContratoDeFinanciamentoDTO contratoDTO, List<int> idsContasAPagar);

        [OperationContract]
        void VinculaContasAPagarAContratoDeFinanciamento(string sessionId, List<int> idsContasAPagar, int idContrato);

    }
}
