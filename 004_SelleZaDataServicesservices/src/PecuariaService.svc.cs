/*
 * Declares the WCF contract for livestock: herd movements and animal transfers, stock and head
 * counts per place and date, links between movements and supplier or outgoing invoices, livestock
 * places, breeds, and a per-animal performance report. Every operation takes a sessionId first.
 * The invoice-link lists return MovimentosDeRebanhoDTO.Movimento, the item type nested in what
 * ListaMovimentacaoDeRebanho returns, so the client handles the same row type in each view.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Domain.bo;
using Domain.dto;
using System;

namespace SelleZaDataServices.services {
	
	[ServiceContract]
	public interface IPecuariaService {
			
		#region MovimentosDeRebanho
		
		/// <summary>
		/// idEmpresaGTA is nullable, so a caller may send null for it, while idLocal and both dates
		/// are value types that are always sent.
		/// </summary>
		[OperationContract]
		MovimentosDeRebanhoDTO ListaMovimentacaoDeRebanho(string sessionId, int idLocal, int? idEmpresaGTA, DateTime dataInicial, DateTime dataFinal);
		
		[OperationContract]
		MovimentoDeRebanhoDTO ConsultaMovimentoDeRebanho(string sessionId, int idMovimento);
		
		[OperationContract]
		TransferenciaDeAnimaisDTO ConsultaTransferenciaDeAnimais(string sessionId, int idTransferencia);
		
		[OperationContract]
		MovimentoDeRebanhoDTO SalvaMovimentoDeRebanho(string sessionId, MovimentoDeRebanhoDTO movimento);
		
		[OperationContract]
		TransferenciaDeAnimaisDTO SalvaTransferenciaDeAnimais(string sessionId, TransferenciaDeAnimaisDTO transferenciaDTO);
		
		/// <summary>
		/// Takes a set of ids, so several movements go for deletion in a single request.
		/// </summary>
		[OperationContract]
		void ExcluiMovimentosDeRebanho(string sessionId, IEnumerable<int> idsMovimentos);

		/// <summary>
		/// Takes the same place and date as ConsultaNumeroDeAnimaisNoLocal, which returns only a
		/// count, while this operation returns an AnimaisDTO.
		/// </summary>
		[OperationContract]
		AnimaisDTO ListaAnimaisEmEstoque(string sessionId, int idLocal, DateTime data);

		[OperationContract]
		int ConsultaNumeroDeAnimaisNoLocal(string sessionId, int idLocal, DateTime data);

		#region Notas de Fornecedor

		[OperationContract]
		List<MovimentosDeRebanhoDTO.Movimento> ListaMovimentosDeRebanhoVinculadosANotaDeFornecedor(string sessionId, int idNotaDeFornecedor);
		
		[OperationContract]
		List<MovimentosDeRebanhoDTO.Movimento> ListaMovimentosDeRebanhoNaoVinculadosANotaDeFornecedor(string sessionId);
		
		[OperationContract]
		void VinculaMovimentoDeRebanhoANotaDeFornecedor(string sessionId, int idMovimento, int idNotaDeFornecedor);
		
		/// <summary>
		/// Unlinking takes only the movement id, so the caller does not need to know which supplier
		/// invoice the movement was linked to. The outgoing-invoice operations below have the same
		/// shape.
		/// </summary>
		[OperationContract]
		void DesvinculaMovimentoDeRebanhoDeNotaDeFornecedor(string sessionId, int idMovimento);
		
		#endregion
		#region Notas de Saída
		
		[OperationContract]
		List<MovimentosDeRebanhoDTO.Movimento> ListaMovimentosDeRebanhoVinculadosANotaDeSaida(string sessionId, int idNotaDeSaida);
		
		[OperationContract]
		List<MovimentosDeRebanhoDTO.Movimento> ListaMovimentosDeRebanhoNaoVinculadosANotaDeSaida(string sessionId);
		
		[OperationContract]
		void VinculaMovimentoDeRebanhoANotaDeSaida(string sessionId, int idMovimento, int idNotaDeSaida);
		
		[OperationContract]
		void DesvinculaMovimentoDeRebanhoDeNotaDeSaida(string sessionId, int idMovimento);
		
		#endregion
		
		#endregion MovimentosDeRebanho
		
		#region LocalDePecuaria
		
		[OperationContract]
		List<LocalDePecuariaBO> ListaLocaisDePecuaria(string sessionId);
		
		[OperationContract]
		LocalDePecuariaBO ConsultaLocalDePecuaria(string sessionId, int idLocalDePecuaria);

		/// <summary>
		/// WCF serializes arguments, so changes the service makes to local come back only in the
		/// returned LocalDePecuariaBO. SalvaRacaAnimal and the movement saves follow the same
		/// pattern.
		/// </summary>
		[OperationContract]
		LocalDePecuariaBO SalvaLocalDePecuaria(string sessionId, LocalDePecuariaBO local);

		[OperationContract]
		void ExcluiLocalDePecuaria(string sessionId, int idLocal);
		
		#endregion LocalDePecuaria
		
		#region RacaAnimal
		
		[OperationContract]
		List<RacaAnimalDTO> ListaRacasAnimais(string sessionId);
		
		[OperationContract]
		RacaAnimalDTO ConsultaRacaAnimal(string sessionId, int idRaca);
		
		[OperationContract]
		RacaAnimalDTO SalvaRacaAnimal(string sessionId, RacaAnimalDTO raca);
		
		[OperationContract]
		void ExcluiRacaAnimal(string sessionId, int idRaca);
		
		#endregion RacaAnimal
		
		#region Relatorios
		
		[OperationContract]
		DesempenhoPorAnimalDTO ListaDesempenhoPorAnimal(string sessionId, DateTime dataInicial, DateTime dataFinal);
		
		#endregion Relatorios
	}	
}
