/*
 * Declares a second WCF service contract with operations on agricultural price scenarios, result
 * statements, cost and apportionment runs, accounting exports, CFOPs, taxes, the cash book,
 * expense reports, budgets and budget-versus-actual, accrual adjustments and supplier
 * reconciliation. As in IContabilidadeGerencialService, every operation takes a session id first.
 * Most report operations take a filter object instead of loose parameters. Several of these
 * filters are nested types of the result class, such as DemonstrativoDeCustosDeProducao.Filtro. No
 * operation is one-way, so every call waits for the reply and receives any fault.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;

namespace SelleZaDataServices.services {
	[ServiceContract]
	public interface IContabilidadeGerencialService2 {

		#region CRUD CenarioDePrecosAgricolas

		[OperationContract]
		IEnumerable<CenarioDePrecosAgricolas> ListaCenariosDePrecosAgricolas( string sessionId );

		[OperationContract]
		CenarioDePrecosAgricolas ConsultaCenarioDePrecosAgricolas( string sessionId, int idCenario );

		[OperationContract]
		CenarioDePrecosAgricolas SalvaCenarioDePrecosAgricolas( string sessionId, CenarioDePrecosAgricolas cenario );

		/// <summary>
		/// Takes the whole scenario object rather than its id, unlike
		/// ConsultaCenarioDePrecosAgricolas.
		/// </summary>
		[OperationContract]
		void ExcluiCenarioDePrecosAgricolas( string sessionId, CenarioDePrecosAgricolas cenario );

		[OperationContract]
		IEnumerable<ItemDeCenarioDePrecosAgricolas> ListaItensDeCenariodePrecosAgricolas(
			string sessionId, int idCenario );

		/// <summary>
		/// Saves a batch of items in one call and returns a collection, so the client receives the
		/// server-side state of every item at once.
		/// </summary>
		[OperationContract]
		IEnumerable<ItemDeCenarioDePrecosAgricolas> SalvaItensDeCenariodePrecosAgricolas(
			string sessionId, IEnumerable<ItemDeCenarioDePrecosAgricolas> itens );

		#endregion

		#region Demonstrativos de resultados

		/// <summary>
		/// Each statement operation has its own filter DTO type, so the filters cannot be swapped
		/// between operations.
		/// </summary>
		[OperationContract]
		DemonstrativoDeResultadoMensalBO GeraDemonstrativoDeResultadoMensal(
			string sessionId, FiltroDoDemonstrativoDeResultadoMensalDTO filtro );

		[OperationContract]
		DemonstrativoDeResultadoPorUnidadeBO GeraDemonstrativoDeResultadoPorUnidade(
			string sessionId, FiltroDoDemonstrativoDeResultadoPorUnidadeDTO filtro );

		[OperationContract]
		DemonstrativoDeResultadoAnualDTO GeraDemonstrativoDeResultadoDoAnoAgricola(
			string sessionId, FiltroDoDemonstrativoDeResultadoAnualDTO filtro );

		[OperationContract]
		DemonstrativoDeResultadoDeContratosBO ConsultaDemonstrativoDeResultadoDeContratos(
			string sessionId, FiltroDoDemonstrativoDeResultadoDeContratosDTO filtro );

		#endregion

		#region Métodos diversos

		[OperationContract]
		CustosAgricolasBO ConsultaCustosAgricolas( string sessionId, FiltroDeCustosAgricolasDTO filtro );

		/// <summary>
		/// Activation is keyed by agricultural year and crop, and ExcluiAtivacaoDeCustosAgricolas
		/// below takes the same pair.
		/// </summary>
		[OperationContract]
		void AtivaCustosAgricolas( string sessionId, int idAnoAgricola, int idCultura );

		[OperationContract]
		void ExcluiAtivacaoDeCustosAgricolas( string sessionId, int idAnoAgricola, int idCultura );

		/// <summary>
		/// The filter is a type nested inside the result class, so the request and response types
		/// are defined together.
		/// </summary>
		[OperationContract]
		DemonstrativoDeCustosDeProducao MontaDemonstrativoDeCustosDeProducao(
			string sessionId, DemonstrativoDeCustosDeProducao.Filtro filtro );

		[OperationContract]
		RazaoRegimeDeCaixa ConsultaRazaoRegimeDeCaixa(
			string sessionId, RazaoRegimeDeCaixa.Filtro filtro );

		[OperationContract]
		List<CentroDeCusto> ListaCentrosDeCustosComSaldoARatear(
			string sessionId, int idEmpresa, int idAnoAgricola );

		/// <summary>
		/// Both dates are nullable, so the client can omit either bound of the period.
		/// </summary>
		[OperationContract]
		RelatorioDeRateio MontaRelatorioDeRateio(
			string sessionId, int idEmpresa, int idAnoAgricola, int idCentroDeCusto,
			DateTime? dataInicial, DateTime? dataFinal );

		/// <summary>
		/// Takes the same ParametrosParaRateio type as SalvaRateioPorCentroDeCustos, so one
		/// parameter object can be built for either call.
		/// </summary>
		[OperationContract]
		void SalvaRateioAgricola( string sessionId, ParametrosParaRateio rateio );

		[OperationContract]
		void SalvaRateioPorCentroDeCustos( string sessionId, ParametrosParaRateio rateio );

		[OperationContract]
		void SalvaRateioPorContrato( string sessionId, RateioPorContrato rateio );

		[OperationContract]
		void ExecutaRateio( string sessionId, RateioBO rateio );

		#endregion

		#region Exportações contábeis

		/// <summary>
		/// Takes and returns an ExportacaoContabil; the returned instance is the only way the
		/// client sees what the service filled in.
		/// </summary>
		[OperationContract]
		ExportacaoContabil ExportaLancamentos( string sessionId, ExportacaoContabil exportacao );

		[OperationContract]
		IEnumerable<ExportacaoContabil> ListaExportacoesContabeis( string sessionId, int idEmpresa );

		[OperationContract]
		ExportacaoContabil ConsultaUltimaExportacao( string sessionId, int idEmpresa );

		[OperationContract]
		ExportacaoContabil SalvaExportacaoContabil( string sessionId, ExportacaoContabil exportacao );

		/// <summary>
		/// Takes a list, so several exports are deleted in a single round trip.
		/// </summary>
		[OperationContract]
		void ExcluiExportacaoContabil( string sessionId, List<ExportacaoContabil> exportacoes );

		#endregion

		#region CRUD Cfop

		[OperationContract]
		List<Cfop> ListaCfopsUtilizaveisEmNFSe( string sessionId );

		/// <summary>
		/// The ids arrive as one collection, which avoids one call per CFOP.
		/// </summary>
		[OperationContract]
		List<Cfop> ListaCfopsPorId( string sessionId, IEnumerable<int> ids );

		[OperationContract]
		Cfop ConsultaCfop( string sessionId, int id );

		#endregion

		#region CRUD Imposto

		/// <summary>
		/// Taxes are listed per company, so a company id is always required.
		/// </summary>
		[OperationContract]
		List<Imposto> ListaImpostos( string sessionId, int idEmpresa );

		[OperationContract]
		Imposto ConsultaImposto( string sessionId, int idImposto );

		[OperationContract]
		Imposto SalvaImposto( string sessionId, Imposto imposto );

		[OperationContract]
		void ExcluiImposto( string sessionId, Imposto imposto );

		#endregion

		#region LivroCaixa

		[OperationContract]
		LivroCaixa MontaLivroCaixa( string sessionId, LivroCaixa.Filtro filtro );

		#endregion

		#region Relatório de despesas por centro de custos

		[OperationContract]
		RelatorioDeDespesasPorCentroDeCustos ConsultaRelatorioDeDespesasPorCentroDeCustos(
			string sessionId, RelatorioDeDespesasPorCentroDeCustos.Filtro filtro );

		#endregion

		#region CRUD Orcamento

		/// <summary>
		/// The list returns OrcamentoProxy items, while ConsultaOrcamento returns the full
		/// Orcamento, so a client loads details one budget at a time.
		/// </summary>
		[OperationContract]
		List<OrcamentoProxy> ListaOrcamentos( string sessionId );

		[OperationContract]
		Orcamento ConsultaOrcamento( string sessionId, int idOrcamento );

		[OperationContract]
		Orcamento SalvaOrcamento( string sessionId, Orcamento orcamento );

		[OperationContract]
		void ExcluiOrcamento( string sessionId, int idOrcamento );

		#endregion

		#region Orçamento e realizado

		/// <summary>
		/// Takes three id collections plus a date range, so one call can cover several companies,
		/// units and cost centers.
		/// </summary>
		[OperationContract]
		List<MovimentoContabilPorContaEMesDTO> ListaMovimentoContabilPorContaEMes(
			string sessionId, IEnumerable<int> idsEmpresas, IEnumerable<int> idsUnidades,
			IEnumerable<int> idsCentrosDeCustos, DateTime dataInicial, DateTime dataFinal );

		/// <summary>
		/// regime is a free string, and the contract does not define which values are valid.
		/// </summary>
		[OperationContract]
		OrcadoRealizado ConsultaOrcadoRealizado( string sessionId, int idOrcamento, string regime );

		#endregion

		#region Ajustes de competência

		[OperationContract]
		List<AjusteDeCompetencia> ListaAjustesDeCompetencia( string sessionId );

		[OperationContract]
		AjusteDeCompetencia ConsultaAjusteDeCompetencia( string sessionId, int idAjuste );

		[OperationContract]
		AjusteDeCompetencia SalvaAjusteDeCompetencia( string sessionId, AjusteDeCompetencia ajuste );

		[OperationContract]
		void ExcluiAjusteDeCompetencia( string sessionId, int idAjuste );

		/// <summary>
		/// Built from the id of an accounting entry. The result is then passed to
		/// SalvaAjusteDeCompetenciaDeNF below, which takes the same type.
		/// </summary>
		[OperationContract]
		AjusteDeCompetenciaDeNF CriaAjusteDeCompetenciaDeNF( string sessionId, int idLancamentoContabil );

		[OperationContract]
		void SalvaAjusteDeCompetenciaDeNF( string sessionId, AjusteDeCompetenciaDeNF ajuste );

		#endregion

		#region Conciliação de fornecedores

		/// <summary>
		/// Only a single reference date is passed, with no period range.
		/// </summary>
		[OperationContract]
		List<ConciliacaoDeFornecedorDTO> ListaConciliacoesDeFornecedores(
			string sessionId, DateTime dataDeReferencia );

		#endregion
	}
}
