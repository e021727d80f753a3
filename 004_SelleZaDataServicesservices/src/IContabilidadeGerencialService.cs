/*
 * Declares a WCF service contract whose operations are grouped into regions for cost centers,
 * companies, account grades and accounts, business units, agricultural years, year-end closings,
 * the ledger, journal entries, reports, per-company user permissions, deposit accounts and the
 * accounting log. Every operation takes a session id string as its first argument, so a client
 * needs one before calling anything here. No operation is marked IsOneWay, so each call, including
 * the void ones, waits for the service and receives any fault it raises. Because WCF rejects
 * duplicate operation names unless Name is set, the method names must stay distinct.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;

using System.Web;

namespace SelleZaDataServices.services {
	// NOTE: You can use the "Rename" command on the "Refactor" menu to change the interface name "IContabilidadeGerencialService" in both code and config file together.
	[ServiceContract]
	public interface IContabilidadeGerencialService {

		#region CRUD CentroDeCusto

		/// <summary>
		/// The contract itself fixes no result for an id that does not exist.
		/// </summary>
		[OperationContract]
		CentroDeCusto ConsultaCentroDeCusto( string sessionId, int id );

		/// <summary>
		/// Returns the CentroDeCusto entity, while ListaCentrosDeCustosAtivos returns
		/// CentroDeCustoDTO, so a client cannot use the two lists interchangeably.
		/// </summary>
		[OperationContract]
		IEnumerable<CentroDeCusto> ListaCentrosDeCustos( string sessionId );

		[OperationContract]
		List<CentroDeCustoDTO> ListaCentrosDeCustosAtivos( string sessionId );

		[OperationContract]
		bool ExcluiCentroDeCusto( string sessionId, int id );

		/// <summary>
		/// Takes the whole CentroDeCusto rather than an id and answers with a single bool.
		/// </summary>
		[OperationContract]
		bool UnicoCentroDeCusto( string sessionId, CentroDeCusto pCentroDeCusto );

		/// <summary>
		/// Arguments reach the service as serialized copies, so any change made on the server comes
		/// back to the client only through this return value.
		/// </summary>
		[OperationContract]
		CentroDeCusto SalvaCentroDeCusto( string sessionId, CentroDeCusto centroDeCusto );

		[OperationContract]
		bool IsLavoura( string sessionId, CentroDeCusto centroDeCusto );

		[OperationContract]
		List<CentroDeCusto> ListaCentrosDeCustosPorCulturaEAno( string sessionId, int idCultura, int idAnoAgricola );

		/// <summary>
		/// The two flags are separate parameters, so a caller can ask for active cost centers,
		/// inactive ones, or a combination of the two.
		/// </summary>
		[OperationContract]
		List<CentroDeCusto> ListaCentrosDeCustosPorSituacao( string sessionId, bool ativos, bool inativos );

		[OperationContract]
		List<CentroDeCusto> ListaCentrosDeCustosDoProduto( string sessionId, int idItemDeEstoque );

		[OperationContract]
		List<CentroDeCusto> ListaCentrosDeCustosNaoAgricolas( string sessionId );

		#endregion

		#region Outros métodos sobre Centro de Custos

		/// <summary>
		/// One ativo flag applies to every id in the batch; setting different values needs separate
		/// calls.
		/// </summary>
		[OperationContract]
		void AlteraSituacaoDeCentrosDeCustos( string sessionId, IEnumerable<int> ids, bool ativo );

		[OperationContract]
		List<CentroDeCustoDTO> ListaCentrosDeCustosDaOrigem( string sessionId, string origem );

		#endregion Outros métodos sobre Centro de Custos

		#region CRUD Empresa

		[OperationContract]
		IEnumerable<EmpresaBO> ListaEmpresas( string sessionId );

		/// <summary>
		/// Returns only an IdentificadorDTO, not the saved EmpresaBO, so a client that needs the
		/// stored state must list the companies again.
		/// </summary>
		[OperationContract]
		IdentificadorDTO SalvaEmpresa( string sessionId, EmpresaBO empresa );

		[OperationContract]
		void ExcluiEmpresa( string sessionId, int idEmpresa );

		[OperationContract]
		IEnumerable<EmpresaBO> ListaEmpresasComTalhoes( string sessionId );

		#endregion

		#region CRUD GrauDeContaContabil

		/// <summary>
		/// Takes nothing but the session, so any prefilled values in the returned DTO come from the
		/// service.
		/// </summary>
		[OperationContract]
		GrauDeContaContabilDTO ConsultaNovoGrauDeContaContabil( string sessionId );

		[OperationContract]
		GrauDeContaContabilDTO ConsultaGrauDeContaContabil( string sessionId, int id );

		[OperationContract]
		IEnumerable<GrauDeContaContabil> ListaGrausDeContaContabil( string sessionId );

		[OperationContract]
		IEnumerable<GrauDeContaContabilDTO> ListaGrausDeContasContabeis( string sessionId );

		[OperationContract]
		GrauDeContaContabilDTO SalvaGrauDeContaContabil( string sessionId, GrauDeContaContabilDTO dto );

		/// <summary>
		/// Takes an int, while ExcluiGrauDeContaContabil below takes the full GrauDeContaContabil
		/// object, so a client calls the two with different argument types.
		/// </summary>
		[OperationContract]
		bool PodeExcluirGrauDeContaContabil( string sessionId, int grau );

		[OperationContract]
		bool ExcluiGrauDeContaContabil( string sessionId, GrauDeContaContabil grau );

		#endregion

		#region Métodos diversos sobre ContaContabil

		[OperationContract]
		byte[] AlteraSituacaoDeContaContabil( string sessionId, int idContaContabil, bool isAtiva );

		/// <summary>
		/// The result is the client's only view of the values the service assigned when saving.
		/// </summary>
		[OperationContract]
		ContaContabilDTO SalvaContaContabil( string sessionId, ContaContabilDTO conta );

		[OperationContract]
		void ExcluiContaContabil( string sessionId, int idConta );

		[OperationContract]
		List<ContaContabilDTO> ListaContasContabeis( string sessionId );

		/// <summary>
		/// natureza and origem are free strings, and the contract does not restrict which values
		/// they may hold.
		/// </summary>
		[OperationContract]
		List<ContaContabilDTO> ListaContasFrequentes(
			string sessionId, String natureza, string origem );

		#endregion

		#region CRUD UnidadeDeNegocio

		[OperationContract]
		List<UnidadeDeNegocioBO> ListaUnidadesDeNegocio( string sessionId );

		[OperationContract]
		IdentificadorDTO SalvaUnidadeDeNegocio( string sessionId, UnidadeDeNegocioBO unidadeDeNegocio );

		[OperationContract]
		void ExcluiUnidadeDeNegocio( string sessionId, int idUnidade );

		#endregion

		#region CRUD AnoAgricola

		[OperationContract]
		List<AnoAgricolaBO> ListaAnosAgricolas( string sessionId );

		[OperationContract]
		List<AnoAgricolaBO> ListaAnosAgricolasAtivos( string sessionId );

		[OperationContract]
		List<AnoAgricolaBO> ListaAnosComVendasAFaturar( string sessionId );

		/// <summary>
		/// Identified by a DateTime rather than an id, so a client can get an agricultural year
		/// from any date without knowing the year's id.
		/// </summary>
		[OperationContract]
		AnoAgricolaBO ConsultaOuCriaAnoAgricola( string sessionId, DateTime data );

		[OperationContract]
		IdentificadorDTO SalvaAnoAgricola( string sessionId, AnoAgricolaBO anoAgricola );

		[OperationContract]
		bool ExcluiAnoAgricola( string sessionId, int id );

		#endregion

		#region Encerramentos de ano

		[OperationContract]
		List<EncerramentoDeAnoExercicioDTO> ListaEncerramentosDeAno( string sessionId, int idAnoExercicio );

		/// <summary>
		/// A closing is identified by the pair of exercise year and company, so both ids are
		/// required.
		/// </summary>
		[OperationContract]
		void ReverteEncerramentoDeAno( string sessionId, int idAnoExercicio, int idEmpresa );

		#endregion

		#region Razão contábil

		[OperationContract]
		RazaoContabil GeraRazaoContabil( string sessionId, FiltroDoRazaoContabil filtro );

		#endregion

		#region CRUD LancamentoContabilBO

		[OperationContract]
		IEnumerable<LancamentoContabilBO> ListaLancamentosContabeisBO(
			string sessionId, FiltroDeLancamentosContabeisDTO filtro );

		[OperationContract]
		LancamentoContabilBO ConsultaLancamentoContabilBO( string sessionId, int idLancamento );

		/// <summary>
		/// An entry is looked up by the pair of origin name and origin id rather than by its own
		/// id.
		/// </summary>
		[OperationContract]
		LancamentoContabilBO ConsultaLancamentoContabilBOPorOrigem( string sessionId, string origem, int idOrigem );

		[OperationContract]
		LancamentoContabilBO SalvaLancamentoContabilBO( string sessionId, LancamentoContabilBO lancamento );

		[OperationContract]
		void ExcluiLancamentoContabilBO( string sessionId, LancamentoContabilBO lancamento );

		/// <summary>
		/// idVinculo is nullable, so null is a legal value that travels separately from the
		/// tipoDeVinculo string.
		/// </summary>
		[OperationContract]
		PartidaContabil AlteraVinculoDePartidaContabil( string sessionId, int idPartida, string tipoDeVinculo, int? idVinculo );

		#endregion

		#region Métodos diversos sobre LancamentoContabil

		[OperationContract]
		List<MovimentoContabilDTO> ListaMovimentosContabeisParaEncerramento(
			string sessionId, int idAnoExercicio, int idEmpresa );

		[OperationContract]
		LancamentoContabilBO ConsultaLancamentoDeEncerramentoDeExercicio(
			string sessionId, int idAnoExercicio, int idEmpresa );

		[OperationContract]
		List<String> ListaOrigensDeLancamentosContabeis( string sessionId );

		#endregion

		#region Relatórios

		[OperationContract]
		BalanceteDTO ConsultaBalancete( string sessionId,  FiltroDoBalanceteDTO filtro );

		/// <summary>
		/// incluirRateios is a separate switch, so the same date range can be queried with or
		/// without apportionments.
		/// </summary>
		[OperationContract]
		DiarioContabilDTO ConsultaDiario(
			string sessionId, DateTime dataInicial, DateTime dataFinal, bool incluirRateios );

		#endregion

		#region Controle de acesso de usuários

		[OperationContract]
		List<PermissaoDeAcessoAEmpresa> ListaPermissoesDaEmpresa( string sessionId, int idElemento );

		[OperationContract]
		List<PermissaoDeAcessoAEmpresa> ListaPermissoesDoUsuario( string sessionId, int idPerfil );

		/// <summary>
		/// Takes the complete new set of permissions for one company, not a single change.
		/// </summary>
		[OperationContract]
		void SubstituiPermissoesDaEmpresa(
			string sessionId, int idEmpresa, IEnumerable<PermissaoDeAcessoAEmpresa> novasPermissoes );

		/// <summary>
		/// Same shape as SubstituiPermissoesDaEmpresa, but keyed by user id;
		/// ListaPermissoesDoUsuario, by contrast, is keyed by idPerfil.
		/// </summary>
		[OperationContract]
		void SubstituiPermissoesDoUsuario(
			string sessionId, int idUsuario, IEnumerable<PermissaoDeAcessoAEmpresa> novasPermissoes );

		#endregion

		#region Contas correntes para depósitos

		[OperationContract]
		List<ContaCorrenteParaDeposito> ListaContasCorrentesParaDeposito( string sessionId, int idEmpresa );

		/// <summary>
		/// The whole collection of accounts for one company goes in a single void call.
		/// </summary>
		[OperationContract]
		void SalvaContasCorrentesParaDeposito(
			string sessionId, int idEmpresa, IEnumerable<ContaCorrenteParaDeposito> contas );

		#endregion

		#region Contabilização automática

		/// <summary>
		/// Only a date range is passed; the request carries no company or account filter.
		/// </summary>
		[OperationContract]
		LogContabilDTO ConsultaLogContabil( string sessionId, DateTime dataInicial, DateTime dataFinal );

		#endregion
	}
}
