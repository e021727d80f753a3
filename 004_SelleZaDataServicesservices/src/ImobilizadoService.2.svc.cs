/*
 * Declares the WCF contract for fixed assets: categories, items with their hour-meter and odometer
 * history, maintenance records and reports, a business-unit report, and depreciation. Every
 * operation takes a sessionId first. Depreciation settings are saved in bulk: each setter takes a
 * set of item ids and a single value for the whole set.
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
	public interface IImobilizadoService {
		
		#region CategoriaDeImobilizado
		
		[OperationContract]
		IEnumerable<CategoriaDeImobilizado> ListaCategoriasDeImobilizado(string sessionId);

		[OperationContract]
		CategoriaDeImobilizado ConsultaCategoriaDeImobilizado(string sessionId, int idCategoria);

		/// <summary>
		/// WCF serializes arguments, so any changes the service makes to categoria reach the client
		/// only through the returned entity, not through the instance the client sent.
		/// PostManutencaoAtivoFixo works the same way.
		/// </summary>
		[OperationContract]
		CategoriaDeImobilizado SalvaCategoriaDeImobilizado(string sessionId, CategoriaDeImobilizado categoria);

		/// <summary>
		/// IsOneWay is not set, so void operations keep WCF's default request-reply pattern: the
		/// client waits for completion and receives any fault.
		/// </summary>
		[OperationContract]
		void ExcluiCategoriaDeImobilizado(string sessionId, CategoriaDeImobilizado categoria);

		#endregion CategoriaDeImobilizado

		#region ItemDeImobilizado
		
		/// <summary>
		/// The two flags are separate parameters, so which items come back depends on how they are
		/// combined. This operation returns business objects, while ListaItensDeImobilizadoProxy
		/// returns ItemDeImobilizadoProxy.
		/// </summary>
		[OperationContract]
		List<ItemDeImobilizadoBO> ListaItensDeImobilizado(string sessionId, bool incluirAtivos, bool incluirInativos);

		[OperationContract]
		List<ItemDeImobilizadoBO> ListaItensQueConsomemCombustivel(string sessionId);
		
		[OperationContract]
		List<ItemDeImobilizadoBO> ListaItensDeImobilizadoQueNaoPossuemComponentes(string sessionId, int idEmpresa);

		[OperationContract]
		IEnumerable<ItemDeImobilizadoProxy> ListaItensDeImobilizadoProxy(string sessionId);

		[OperationContract]
		IEnumerable<ItemDeImobilizadoProxy> ListaItensAtivosQueConsomemCombustivelProxy(string sessionId);
		
		[OperationContract]
		ItemDeImobilizadoBO ConsultaItemDeImobilizado(string sessionId, int idItem);

		/// <summary>
		/// Returns only an IdentificadorDTO, not the saved item. A caller that needs the stored
		/// state can reload it with ConsultaItemDeImobilizado.
		/// </summary>
		[OperationContract]
		IdentificadorDTO SalvaItemDeImobilizado(string sessionId, ItemDeImobilizadoBO item);

		/// <summary>
		/// Items are deleted by id, while categories and maintenance records are deleted by passing
		/// the whole entity.
		/// </summary>
		[OperationContract]
		void ExcluiItemDeImobilizado(string sessionId, int idItem);

		[OperationContract]
		HistoricoDeHorimetroOdometroBO ConsultaHistoricoDeHorimetroOdometro(string sessionId, int idItemDeImobilizado);
		
		[OperationContract]
		void ZeraHorimetroOdometro(string sessionId, int idItemDeImobilizado, DateTime dataDeReferencia);
		
		#endregion ItemDeImobilizado
		
		#region ManutencaoAtivoFixo
		
		[OperationContract]
		IEnumerable<ManutencaoAtivoFixo> GetManutencoesAtivoFixo(string sessionId, DateTime dataInicial, DateTime dataFinal);

		[OperationContract]
		ManutencaoAtivoFixo GetManutencaoAtivoFixo(string sessionId, int idCusto);

		[OperationContract]
		ManutencaoAtivoFixo PostManutencaoAtivoFixo(string sessionId, ManutencaoAtivoFixo custo);

		[OperationContract]
		void DeleteManutencaoAtivoFixo(string sessionId, ManutencaoAtivoFixo custo);

		#endregion ManutencaoAtivoFixo

		[OperationContract]
		IEnumerable<ViewManutencaoDeAtivoFixo> MontaRelatorioSinteticoDeManutencao(string sessionId, DateTime dataInicial, DateTime dataFinal);
		
		[OperationContract]
		IEnumerable<ViewManutencaoDeAtivoFixo> MontaRelatorioDetalhadoDeManutencao(string sessionId, int idItemDeImobilizado, DateTime dataInicial, DateTime dataFinal);
		
		[OperationContract]
		ImobilizadoPorUnidadeDeNegocioDTO MontaRelatorioDoImobilizadoPorUnidadeDeNegocio(string sessionId, IEnumerable<int> idsEmpresas, IEnumerable<int> idsUnidadesDeNegocio);

		#region Depreciaçao
		
		[OperationContract]
		DepreciacoesDTO ListaDepreciacoes(string sessionId, string frequenciaDeDepreciacao, DateTime dataDeReferencia);

		[OperationContract]
		void LancaDepreciacoes(string sessionId, LancamentoDeDepreciacoesDTO lancamento);
		
		[OperationContract]
		void SalvaFrequenciaDeDepreciacao(string sessionId, IEnumerable<int> idsItens, string frequencia);
		
		/// <summary>
		/// The nullable parameter lets null reach the service as a value in its own right for every
		/// listed item. The residual-rate, account and cost-center setters below also take nullable
		/// values.
		/// </summary>
		[OperationContract]
		void SalvaVidaUtil(string sessionId, IEnumerable<int> idsItens, int? vidaUtil);
		
		[OperationContract]
		void SalvaTaxaDeValorResidual(string sessionId, IEnumerable<int> idsItens, decimal? taxaDeValorResidual);
		
		[OperationContract]
		void SalvaContaContabilDepreciacao(string sessionId, IEnumerable<int> idsItens, int? idContaContabilDepreciacao);
		
		[OperationContract]
		void SalvaCentroDeCustoDepreciacao(string sessionId, IEnumerable<int> idsItens, int? idCentroDeCustoDepreciacao);
		
		#endregion Depreciaçao
		
	}
}
