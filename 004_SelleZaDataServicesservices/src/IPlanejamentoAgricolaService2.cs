/*
 * Declares the WCF contract for the agricultural budget: a client gets a filter, uses it to load
 * sheet and composition forms, and sends edited forms back to the matching save operation. Every
 * operation takes a sessionId string as its first argument. Saves report their outcome as a bool
 * with an out errorMessage, and WCF returns both to the caller in the same reply.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Domain.dto;

namespace SelleZaDataServices.services {
	/// <summary>
	/// No Name or Namespace is set, so WCF builds the contract and action names from this interface
	/// and its method names. Renaming either changes the wire contract that existing clients use.
	/// </summary>
	[ServiceContract]
	public interface IPlanejamentoAgricolaService2 {
		
		/// <summary>
		/// The FiltroDTO returned here is the type that GetFiltroOrcamentoAgricola and the sheet
		/// and composition Load operations take, so this call starts that chain.
		/// </summary>
		[OperationContract]
		FiltroOrcamentoAgricolaDTO.FiltroDTO GetInitFiltroOrcamentoAgricola(string sessionId, int idUsuario);			
		
		[OperationContract]			
		FiltroOrcamentoAgricolaDTO GetFiltroOrcamentoAgricola(string sessionId, FiltroOrcamentoAgricolaDTO.FiltroDTO filtro);
		
		[OperationContract]
		PlanilhaDeOrcamentoAgricolaDTO LoadFormPlanilhaDeOrcamentoAgricola(string sessionId, FiltroOrcamentoAgricolaDTO.FiltroDTO filtro);
		
		#region ReceitaBruta
		
		[OperationContract]			
		PlanilhaDeReceitaBrutaDTO LoadFormPlanilhaDeReceitaBruta(string sessionId, FiltroOrcamentoAgricolaDTO.FiltroDTO filtro);		
		
		/// <summary>
		/// Takes the type that LoadFormPlanilhaDeReceitaBruta returns. The sheet and composition
		/// sections below pair load and save the same way, except LoadFormEditaCenarioDeImposto,
		/// which has no save operation in this contract.
		/// </summary>
		[OperationContract]		
		bool SaveFormPlanilhaDeReceitaBruta(string sessionId, PlanilhaDeReceitaBrutaDTO dto, out string errorMessage);
		
		#endregion ReceitaBruta
		
		#region ImpostosDeReceita
		
		[OperationContract]	
		PlanilhaDeImpostosSobreReceitaDTO LoadFormPlanilhaDeImpostosSobreReceitaDTO(string sessionId, FiltroOrcamentoAgricolaDTO.FiltroDTO filtro);
			
		[OperationContract]		
		bool SaveFormPlanilhaDeImpostosSobreReceita(string sessionId, PlanilhaDeImpostosSobreReceitaDTO dto, out string errorMessage);
		
		[OperationContract]	
		EditaCenarioDeImpostoDTO LoadFormEditaCenarioDeImposto(string sessionId, FiltroOrcamentoAgricolaDTO.FiltroDTO filtro);
		
		#endregion ImpostosDeReceita
		#region CustosVariaveis
		
		[OperationContract]	
		PlanilhaDeCustosVariaveisDTO LoadFormPlanilhaDeCustosVariaveis(string sessionId, FiltroOrcamentoAgricolaDTO.FiltroDTO filtro);			
		
		[OperationContract]		
		bool SaveFormPlanilhaDeCustosVariaveis(string sessionId, PlanilhaDeCustosVariaveisDTO dto, out string errorMessage);
		
		#endregion CustosVariaveis
		#region CustosFixos
		
		[OperationContract]	
		PlanilhaDeCustosFixosDTO LoadFormPlanilhaDeCustosFixos(string sessionId, FiltroOrcamentoAgricolaDTO.FiltroDTO filtro);			
		
		[OperationContract]		
		bool SaveFormPlanilhaDeCustosFixos(string sessionId, PlanilhaDeCustosFixosDTO dto, out string errorMessage);
		
		#endregion CustosFixos
		#region ContasDeOrcamento
		
		#region Insumos
		
		[OperationContract]
		ComposicaoDeContaDeOrcamentoDTO LoadFormComposicaoDeContaDeInsumo(string sessionId, FiltroOrcamentoAgricolaDTO.FiltroDTO filtro);	
		
		[OperationContract]	
		bool SaveFormComposicaoDeContaDeInsumo(string sessionId, ComposicaoDeContaDeOrcamentoDTO dto, out string errorMessage);
		
		#endregion Insumos
		#region Servicos
		
		[OperationContract]	
		ComposicaoDeContaDeServicoDTO LoadFormComposicaoDeContaDeServico(string sessionId, FiltroOrcamentoAgricolaDTO.FiltroDTO filtro);
		
		[OperationContract]	
		bool SaveFormComposicaoDeContaDeServico(string sessionId, ComposicaoDeContaDeServicoDTO dto, out string errorMessage);
		
		#endregion Servicos
		#endregion ContasDeOrcamento
		#region Operacoes
		
		[OperationContract]	
		bool ExisteOrcamentoOperacional(string sessionId, int idAnoAgricola);
		
		[OperationContract]
		bool CopiaOrcamentoAgricola(string sessionId, int idUsuario, int idVersao, out string errorMessage);
		
		[OperationContract]	
		OperacoesAgricolasDTO LoadFormOperacoesAgricolas(string sessionId);		
		
		/// <summary>
		/// Takes the OperacaoDTO nested in the type LoadFormOperacoesAgricolas returns, so a listed
		/// row can be passed back as it is.
		/// </summary>
		[OperationContract]	
		bool DeleteOperacaoAgricola(string sessionId, OperacoesAgricolasDTO.OperacaoDTO operacaoDto, out string errorMessage);
		
		[OperationContract]	
		EditaOperacaoAgricolaDTO LoadFormEditaOperacaoAgricola(string sessionId, int idOperacao);
		
		/// <summary>
		/// Besides the saved OperacaoDTO, the outcome comes back in out isSuccess and errorMessage,
		/// and all three travel in one reply.
		/// </summary>
		[OperationContract]	
		EditaOperacaoAgricolaDTO.OperacaoDTO SaveFormEditaOperacaoAgricola(string sessionId, EditaOperacaoAgricolaDTO.OperacaoDTO operacaoDto
		                                                                   , out bool isSuccess, out string errorMessage);
		
		#endregion Operacoes
		#region Demanda
		
		/// <summary>
		/// WCF enumerates the IEnumerable result while it serializes the reply, so any deferred
		/// work behind the result runs after the method returns, and its errors surface at that
		/// point.
		/// </summary>
		[OperationContract]	
		IEnumerable<DemandaDeInsumoDTO> ListaDemandaDeInsumos(string sessionId, int idAnoAgricola, string safra, List<int> idsEmpresas, List<int> idsCulturas);
		
		[OperationContract]	
		IEnumerable<DemandaConsolidadaDeInsumoDTO> ListaDemandaConsolidadaDeInsumos(string sessionId, int idAnoAgricola
		                                                                            , string safra, List<int> idsEmpresas, List<int> idsCulturas);
		#endregion Demanda
	}
}
