/*
 * Declares a WCF service contract for agricultural control: operators, service orders and their
 * closing and follow-up, input usage reports, service contracts, service payments, input
 * application sheets, field trees and history, and rain gauges with rainfall entries. Every
 * operation takes a session id first, though some declare it as String; that is the same
 * System.String type. Older operator and service-order operations, which use DTOs and a
 * tipoDeTransacao string, sit beside newer ones that use BO types and id lists. No operation is
 * one-way, so void calls still report faults to the caller.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.view;

namespace SelleZaDataServices.services {
	[ServiceContract]
	public interface IControleAgricolaService {

		#region OpcoesDeOperadoresDTO

		[OperationContract]
		OpcoesDeOperadoresDTO ConsultaOpcoesDeOperadores( string sessionId );

		#endregion

		#region CRUD OperadorDTO

		[OperationContract]
		IEnumerable<OperadorDTO> ListaOperadoresDTO( string sessionId );

		#endregion

		#region Métodos para manutenção de operadores - antigos

		[OperationContract]
		IEnumerable<Operador> ListaOperadores( string sessionId );

		[OperationContract]
		bool UnicoOperador( string sessionId, OperadorDTO operadorDto );

		/// <summary>
		/// tipoDeTransacao is a free string passed alongside the DTO, and the contract does not
		/// list its allowed values.
		/// </summary>
		[OperationContract]
		OperadorDTO SalvaOperador( string sessionId, OperadorDTO operadorDto, string tipoDeTransacao );

		[OperationContract]
		void ExcluiOperador( string sessionId, OperadorDTO operadorDto );

		#endregion

		#region Métodos para manutenção de ordens de servico - antigos

		[OperationContract]
		OrdemDeServicoDTO ConsultaOrdemDeServicoDTO( string sessionId, int idOrdemDeServico );

		[OperationContract]
		List<OrdemDeServicoProxy> ListaOrdensDeServicoSemRequisicao( string sessionId );

		/// <summary>
		/// Uses the same tipoDeTransacao string parameter as SalvaOperador.
		/// </summary>
		[OperationContract]
		OrdemDeServicoDTO SalvaOrdemDeServico( string sessionId, OrdemDeServicoDTO ordemDeServicoDto, string tipoDeTransacao );

		/// <summary>
		/// Takes the whole DTO rather than an id and a status, and returns the updated DTO to the
		/// client.
		/// </summary>
		[OperationContract]
		OrdemDeServicoDTO AlteraSituacaoDeOrdemDeServico( string sessionId, OrdemDeServicoDTO ordemDeServicoDto );

		[OperationContract]
		void ExcluiOrdemDeServico( string sessionId, OrdemDeServicoDTO ordemDeServicoDto );

		#endregion

		#region Métodos diversos sobre OrdemDeServicoDTO

		[OperationContract]
		IEnumerable<LavouraDeOrdemDeServicoDTO> ListaLavourasSelecionaveis(
			string sessionId, FiltroDeLavourasDeOrdemDeServicoDTO filtro );

		[OperationContract]
		InsumosDoOrcamentoDTO ConsultaInsumosDoOrcamento( string sessionId, FiltroDeInsumosDoOrcamentoDTO filtro );

		/// <summary>
		/// Answers with one bool for the whole list of ids, not one per id.
		/// </summary>
		[OperationContract]
		bool ExisteRequisicao( string sessionId, List<int> ids );

		[OperationContract]
		void SalvaDataDeRealizacaoDeOrdemDeServico( string sessionId, int idOrdem, DateTime dataRealizacao );

		#endregion

		#region Ordens de serviço

		[OperationContract]
		OrdensDeServicoTree CarregaArvoreDeOrdensDeServico( string sessionId );

		/// <summary>
		/// Four filters are integer ids and safra is a string, so all five must be supplied on
		/// every call.
		/// </summary>
		[OperationContract]
		List<OrdemDeServicoProxy> ListaOrdensDeServico(
			string sessionId, int idAnoAgricola, String safra, int idFazenda, int idCultura, int idOperacao );

		[OperationContract]
		OrdemDeServicoBO ConsultaOrdemDeServico( string sessionId, int idOrdemDeServico );

		[OperationContract]
		List<OrdemDeServicoBO> ListaOrdensDeServicoIdentificadas(
			string sessionId, List<int> idsOrdens );

		/// <summary>
		/// Returns only an IdentificadorDTO, not the saved OrdemDeServicoBO.
		/// </summary>
		[OperationContract]
		IdentificadorDTO SalvaOrdemDeServicoBO( string sessionId, OrdemDeServicoBO ordem );

		/// <summary>
		/// Deletes a list of orders in one call.
		/// </summary>
		[OperationContract]
		void ExcluiOrdensDeServico( string sessionId, List<int> idsOrdens );

		/// <summary>
		/// Closing takes a dedicated DTO, while ReabreOrdemDeServico below needs only the order id.
		/// </summary>
		[OperationContract]
		void EncerraOrdemDeServico( string sessionId, EncerramentoDeOrdemDeServicoDTO encerramento );

		[OperationContract]
		void ReabreOrdemDeServico( string sessionId, int idOrdem );

		/// <summary>
		/// The returned filter has the same type that ConsultaAcompanhamentoDeOrdensdeServico
		/// takes, so a client can pass it through, edited or not.
		/// </summary>
		[OperationContract]
		FiltroDeAcompanhamentoDeOrdemDeServicoDTO ConsultaFiltroDefaultAcompanhamentoDeOrdensDeServico(
			string sessionId );

		[OperationContract]
		AcompanhamentoDeOrdemDeServicoDTO ConsultaAcompanhamentoDeOrdensdeServico(
			string sessionId, FiltroDeAcompanhamentoDeOrdemDeServicoDTO filtro );

		#endregion

		#region Relatório sintético de ordens de serviço

		/// <summary>
		/// Keyed by agricultural year id plus a safra string, the same pair used by the usage and
		/// operation reports below.
		/// </summary>
		[OperationContract]
		List<AplicacaoDeInsumoProxy> ListaAplicacoesDeInsumos( string sessionId, int idAnoAgricola, string safra );

		#endregion

		#region Operações agrícolas por cultura x talhão

		[OperationContract]
		List<ViewInsumoUtilizadoPorLavoura> MontaRelatorioDeUtilizacaoDeInsumosPorTalhao(
			string sessionId, int idAnoAgricola, String safra );

		[OperationContract]
		List<InsumoUtilizadoPorCulturaDTO> ConsultaUtilizacaoDeInsumosPorCultura(
			string sessionId, int idAnoAgricola, string safra );

		#endregion

		#region Contratos de serviço agrícola

		[OperationContract]
		List<ContratoDeServicoAgricola> ListaContratosDeServico( String sessionId );

		[OperationContract]
		ContratoDeServicoAgricola ConsultaContratoDeServico( String sessionId, int idContrato );

		[OperationContract]
		ContratoDeServicoAgricola SalvaContratoDeServico(
			String sessionId, ContratoDeServicoAgricola contrato );

		[OperationContract]
		void ExcluiContratoDeServico( string sessionId, ContratoDeServicoAgricola contrato );

		#endregion

		#region Pagamento de serviços

		[OperationContract]
		IEnumerable<View_PagamentoDeServicos> ListaPagamentosDeServicos( string sessionId, string tipo );

		/// <summary>
		/// Narrows the payment list to the given service-order ids instead of a type string.
		/// </summary>
		[OperationContract]
		IEnumerable<View_PagamentoDeServicos> ListaPagamentosDeServicosIdentificados(
			string sessionId, IEnumerable<int> idsOrdensDeServicos );

		/// <summary>
		/// One liquidation date applies to every order id in the batch.
		/// </summary>
		[OperationContract]
		void SalvaLiquidacaoDeServicos(
			string sessionId, IEnumerable<int> idsOrdens, DateTime dataLiquidacao );

		#endregion

		#region Relatórios

		[OperationContract]
		List<ViewOperacaoAgricola> GetRelatorioSinteticoDeOperacoesAgricolas(
			string sessionId, int idAnoAgricola, String safra );

		[OperationContract]
		List<ViewOperacaoPorLavoura> MontaRelatorioDetalhadoDeOperacoesAgricolas(
			string sessionId, int idAnoAgricola, String safra );

		[OperationContract]
		List<FichaDeAplicacaoDeInsumosProxy> ListaFichasDeAplicacaoDeInsumosProxy(
			string sessionId, int idAnoAgricola, int idFazenda );

		#endregion

		#region Fichas de aplicação de insumos

		/// <summary>
		/// Takes arrays of year and farm ids, unlike ListaFichasDeAplicacaoDeInsumosProxy, which
		/// takes a single id of each.
		/// </summary>
		[OperationContract]
		List<FichaDeAplicacaoDeInsumos> ListaFichasDeAplicacaoDeInsumos(
			String sessionId, int[] idsAnosAgricolas, int[] idsFazendas );

		[OperationContract]
		FichaDeAplicacaoDeInsumos ConsultaFichaDeAplicacaoDeInsumos( string sessionId, int idFicha );

		[OperationContract]
		List<GrupoDeFichasDeAplicacaoDeInsumosDTO> ListaGruposDeFichasDeAplicacaoDeInsumos( string sessionId );

		[OperationContract]
		FichaDeAplicacaoDeInsumos SalvaFichaDeAplicacaoDeInsumos(
			string sessionId, FichaDeAplicacaoDeInsumos ficha );

		[OperationContract]
		void ExcluiFichaDeAplicacaoDeInsumos( string sessionId, int idFicha );

		[OperationContract]
		List<String> ListaAutoresDeFichasDeAplicacaoDeInsumos( string sessionId );

		/// <summary>
		/// A void batch save, whereas SalvaFichaDeAplicacaoDeInsumos returns the saved sheet.
		/// </summary>
		[OperationContract]
		void SalvaFichasDeAplicacaoDeInsumos( String sessionId, List<FichaDeAplicacaoDeInsumos> fichas );

		#endregion

		#region Assistente de controle agrícola

		[OperationContract]
		ArvoreDeLavouras ConsultaArvoreDeLavouras( string sessionId );

		#endregion

		#region Histórico de lavoura

		[OperationContract]
		HistoricoDeLavoura ConsultaHistoricoDeLavoura( string sessionId, int idLavoura );

		#endregion

		#region Plúviometros

		/// <summary>
		/// Returns a single PluviometrosDTO rather than a collection.
		/// </summary>
		[OperationContract]
		PluviometrosDTO ListaPluviometros( string sessionId );

		[OperationContract]
		PluviometroBO ConsultaPluviometro( string sessionId, int idPluviometro );

		[OperationContract]
		IdentificadorDTO SalvaPluviometro( string sessionId, PluviometroBO pluviometro );

		[OperationContract]
		void ExcluiPluviometro( string sessionId, int idPluviometro );

		#endregion

		#region Relatório pluviométrico

		/// <summary>
		/// Only the end date and a frequencia string are given, and the contract defines neither
		/// the start of the period nor the allowed frequencies.
		/// </summary>
		[OperationContract]
		RelatorioDeChuvasDTO ConsultaRelatorioDeChuvas( string sessionId, DateTime dataFinal, string frequencia );

		#endregion

		#region Lançamento de chuvas

		/// <summary>
		/// A rainfall entry is identified by farm and date, not by its own id.
		/// </summary>
		[OperationContract]
		LancamentoDeChuvasBO ConsultaLancamentoDeChuvas( string sessionId, int idFazenda, DateTime data );

		[OperationContract]
		void SalvaLancamentoDeChuvas( string sessionId, LancamentoDeChuvasBO lancamento );

		#endregion
	}
}
