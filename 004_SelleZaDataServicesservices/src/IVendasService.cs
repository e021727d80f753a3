/*
 * Declares the WCF service contract for the sales area. It covers sale options, grain sale
 * contracts and their price fixings, invoices and default invoices, agricultural stock
 * projections, outgoing invoice notes, state registrations, delivery confirmations and a sales
 * report. Every operation takes a sessionId string as its first argument, so a caller needs a
 * session value before invoking any of them. The interface holds no state and fixes no call order.
 * It only fixes the signatures that the implementing service and client proxies must share.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;
using System.Data.Linq.Mapping;
using System.Collections.Generic;

using Domain.bo;
using Domain.entity;
using Domain.dto;
using Domain.vo;
using Domain.proxy;
using Domain.view;


namespace SelleZaDataServices.services
{   
    /// <summary>
    /// ServiceContract exposes the interface through WCF, but only members also marked
    /// OperationContract become callable, and each method declared here carries that attribute.
    /// </summary>
    [ServiceContract]
    public interface IVendasService
    {      
        #region Operações de Vendas

        /// <summary>
        /// The three bool flags and idAnoAgricola are all sent together as filter inputs; how the
        /// flags combine is decided by the implementing service, not by this contract.
        /// </summary>
        [OperationContract]
        List<OpcaoDeVendaBO> ListaOpcoesDeVendas(string sessionId, bool aExercer, bool exercida, bool cancelada, int idAnoAgricola);

        [OperationContract]
        OpcaoDeVendaBO ConsultaOpcaoDeVenda(string sessionId, int idOpcao);

        /// <summary>
        /// This returns an IdentificadorDTO rather than the saved OpcaoDeVendaBO, unlike
        /// SalvaContrato and SalvaFatura, which return the full object.
        /// </summary>
        [OperationContract]
        IdentificadorDTO SalvaOpcaoDeVenda(string sessionId, OpcaoDeVendaBO opcao);

        [OperationContract]
        void ExcluiOpcaoDeVenda(string sessionId, int idOpcao);

        /// <summary>
        /// dataDoCancelamento is DateTime?, so a null date can be sent through the contract, and
        /// the same holds for dataDoExercicio in the next operation.
        /// </summary>
        [OperationContract]
        IdentificadorDTO AlteraDataDeCancelamentoDeOpcaoDeVenda(string sessionId, int idOpcao, DateTime? dataDoCancelamento);

        [OperationContract]
        IdentificadorDTO AlteraDataDeExercicioDeOpcaoDeVenda(string sessionId, int idOpcao, DateTime? dataDoExercicio);

        [OperationContract]
        IEnumerable<ContratoDeVendaDeGraos> ListaContratosDoAno(string sessionId, int idAnoAgricola);

        [OperationContract]
        IEnumerable<ContratoDeVendaDeGraos> ListaContratosDaEmpresaECliente(string sessionId, int idEmpresa, int idCliente);

        [OperationContract]
        IEnumerable<ContratoDeVendaDeGraos> ListaContratosDoAnoProdutoECliente(string sessionId, int idAnoAgricola, int idItemDeEstoque, int idCliente);

        [OperationContract]
        IEnumerable<ContratoDeVendaDeGraos> ListaContratosComEntregaAutorizada(string sessionId, int idItemDeEstoque, int idCliente);

        [OperationContract]
        ContratoDeVendaDeGraos ConsultaContrato(string sessionId, int id);

        [OperationContract]
        IEnumerable<string> ListaLocaisDeEntrega(string sessionId);

        [OperationContract]
        ContratoDeVendaDeGraos SalvaContrato(string sessionId, ContratoDeVendaDeGraos contrato);

        /// <summary>
        /// ExcluiContrato takes the whole ContratoDeVendaDeGraos, whereas ExcluiOpcaoDeVenda and
        /// ExcluiFatura take only an int id, so each delete operation has its own argument shape.
        /// </summary>
        [OperationContract]
        void ExcluiContrato(string sessionId, ContratoDeVendaDeGraos contrato);

        [OperationContract]
        IEnumerable<FixacaoDePreco> ListaFixacoesDePrecos(string sessionId, int idContrato);

        [OperationContract]
        FixacaoDePreco ConsultaFixacaoDePreco(string sessionId, int idFixacaoDePreco);

        [OperationContract]
        FixacaoDePreco SalvaFixacaoDePreco(string sessionId, FixacaoDePreco fixacaoDePreco);

        /// <summary>
        /// Like ExcluiContrato, this delete receives the full FixacaoDePreco object instead of an
        /// id.
        /// </summary>
        [OperationContract]
        void ExcluiFixacaoDePreco(string sessionId, FixacaoDePreco fixacaoDePreco);

        [OperationContract]
        MesesTree ConsultaMesesDeFaturamento(string sessionId);

        /// <summary>
        /// idsFaturas lets a caller request several invoices in one call instead of calling
        /// ConsultaFatura once per id.
        /// </summary>
        [OperationContract]
        List<FaturaBO> ListaFaturasIdentificadas(string sessionId, List<int> idsFaturas);

        [OperationContract]
        List<ViewVendaAFaturar> ListaVendasAFaturar(string sessionId, int idAnoAgricola, int idCliente);

        [OperationContract]
        FaturaBO SalvaFatura(string sessionId, FaturaBO fatura);

        [OperationContract]
        FaturaBO ConsultaFatura(string sessionId, int idFatura);

        [OperationContract]
        void ExcluiFatura(string sessionId, int idFatura);

        [OperationContract]
        void RegistraEnvioDeFaturasPorEmail(string sessionId, List<SolicitacaoDeEnvioDeFaturaDeServicosPorEmailDTO> solicitacoes, int idEmpresa);

        /// <summary>
        /// ano and mes are int?, so either value may be sent as null.
        /// </summary>
        [OperationContract]
        List<FaturaProxy> ListaFaturasProxy(string sessionId, int? ano, int? mes);
        /// <summary>
        /// This operation returns void, so a caller learns of a failure only through a fault raised
        /// by the service.
        /// </summary>
        [OperationContract]
        void EmiteFaturasDeRecibosDeServicos(string sessionId, IEnumerable<int> idsRecibos);

        #endregion

        #region Operação de Fatura Padrão

        [OperationContract]
        List<FaturaPadrao> ListaFaturasPadrao(string sessionId);

        [OperationContract]
        FaturaPadrao ConsultaFaturaPadrao(string sessionId, int idGrupo);

        [OperationContract]
        FaturaPadrao SalvaFaturaPadrao(string sessionId, FaturaPadrao grupo);

        /// <summary>
        /// ExcluiFaturaPadrao takes the whole FaturaPadrao, while ConsultaFaturaPadrao identifies
        /// the same item by an int named idGrupo.
        /// </summary>
        [OperationContract]
        void ExcluiFaturaPadrao(string sessionId, FaturaPadrao grupo);

        #endregion

        #region Operações para Projeção de Estoques Agrícolas

        /// <summary>
        /// safra is a plain string sent alongside idAnoAgricola, with no further type constraint in
        /// the contract.
        /// </summary>
        [OperationContract]
        List<ProjecaoDeEstoqueAgricolaDTO> ListaProjecoesDeEstoquesAgricolas(string sessionId, int idAnoAgricola, string safra);

        #endregion

        #region Operações de Notas Fiscais de Saída

        /// <summary>
        /// idsEmpresas is a sequence, so notes for several companies can be requested at once, and
        /// both date bounds are nullable.
        /// </summary>
        [OperationContract]
        List<NotaFiscalDeSaidaProxy> ListaNotasFiscaisDeSaida(string sessionId, IEnumerable<int> idsEmpresas, DateTime? dataInicial, DateTime? dataFinal);

        [OperationContract]
        List<NotaFiscalDeSaida> ListaNotasFiscaisDeSaidaIdentificadas(string sessionId, IEnumerable<int> idsNotas);

        [OperationContract]
        NotaFiscalDeSaida ConsultaNotaFiscalDeSaida(string sessionId, int id);

        [OperationContract]
        NotaFiscalDeSaida SalvaNotaFiscalDeSaida(string sessionId, NotaFiscalDeSaida nota);

        /// <summary>
        /// The delete takes only the note id, unlike SalvaNotaFiscalDeSaida, which exchanges the
        /// full NotaFiscalDeSaida.
        /// </summary>
        [OperationContract]
        void ExcluiNotaFiscalDeSaida(string sessionId, int idNota);

        /// <summary>
        /// Método especifico para facilitar os processos de importação de NFe
        /// </summary>      
        [OperationContract]
        NotaFiscalDeSaida ConsultaNotaFiscalDeSaidaPelaChaveOuNumero(string sessionId, string chaveDeAcesso, int idEmpresa, string numeroDaNota, string serieDaNota);

        [OperationContract]
        List<string> ListaNaturezasDeOperacoesDeNotasFiscaisDeSaida(string sessionId);

        #endregion

        #region Operações de Inscrições Estaduais

        [OperationContract]
        List<InscricaoEstadual> ListaInscricoesEstaduais(string sessionId);

        [OperationContract]
        List<InscricaoEstadual> ListaInscricoesEstaduaisAtivas(string sessionId);

        [OperationContract]
        InscricaoEstadual ConsultaInscricaoEstadual(string sessionId, int id);

        [OperationContract]
        InscricaoEstadual SalvaInscricaoEstadual(string sessionId, InscricaoEstadual inscricao);

        [OperationContract]
        void ExcluiInscricaoEstadual(string sessionId, int id);

        #endregion

        #region Operações de Confirmações de Entrega

        [OperationContract]
        ConfirmacaoDeEntrega ConsultaConfirmacaoDeEntrega(string sessionId, int idNota);

        [OperationContract]
        ConfirmacaoDeEntrega SalvaConfirmacaoDeEntrega(string sessionId, ConfirmacaoDeEntrega confirmacao);

        [OperationContract]
        void ExcluiConfirmacaoDeEntrega(string sessionId, int idConfirmacao);

        #endregion

        #region Operações referentes aos Relatórios de Vendas

        /// <summary>
        /// Unlike ListaNotasFiscaisDeSaida, both dates here are non-nullable DateTime values, so
        /// the report range must always be supplied.
        /// </summary>
        [OperationContract]
        RelatorioDeVendasDTO ConsultaRelatorioDeVendas(string sessionId, DateTime dataInicial, DateTime dataFinal);

        #endregion Operações referentes aos Relatórios de Vendas
    }
}
