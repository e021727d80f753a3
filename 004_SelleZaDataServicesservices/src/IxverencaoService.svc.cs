/*
 * Declares the WCF contract for Ixverencao data: client-supplier records, service contracts,
 * financial lots, receivable forecasts, service invoices, DORNEVO parameters and origins, purchase
 * accounting rules, reads and exceptions. Every operation takes a sessionId first. Parameters and
 * origins travel as ParametrosDeIxverencaoJMKBO and its nested Origem type, which the consult,
 * list, save and connection-test operations share.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.ixverencao;
using Domain.proxy;

namespace SelleZaDataServices.services {
    [ServiceContract]
    public interface IIxverencaoService {
		
		#region ClienteFornecedorIxverendo
		
		[OperationContract]
		ClienteFornecedorIxverendo ConsultaClienteFornecedor(string sessionId, int id);

		/// <summary>
		/// Returns an int, not the saved entity. SalvaContrato and SalvaNotaFiscalDeServicos return
		/// their objects, while SalvaLoteFinanceiro and SalvaPrevisoesDeContasAReceber also return
		/// ints.
		/// </summary>
		[OperationContract]
		int SalvaClienteFornecedor(string sessionId, ClienteFornecedorIxverendo clifor);
		
		[OperationContract]	
		void ExcluiClienteFornecedor(string sessionId, int id);
		
		#endregion ClienteFornecedorIxverendo
		
		#region ContratoDeServicos
		
		[OperationContract]
		ContratoDeServicos SalvaContrato(string sessionId, ContratoDeServicos contrato);
		
		[OperationContract]
		ContratoDeServicos ConsultaContratoDeServicos(string sessionId, int idContrato);
		
		[OperationContract]
		void ExcluiContratoDeServicos(string sessionId, int id);
		
		#endregion ContratoDeServicos
		
		#region LoteFinanceiro
		
		[OperationContract]
		int SalvaLoteFinanceiro(string sessionId, LoteFinanceiro lote);
		
		#endregion LoteFinanceiro
		
		#region PrevisoesDeContasAReceber
		
		[OperationContract]	
		int SalvaPrevisoesDeContasAReceber(string sessionId, LoteDePrevisoesDeContasAReceber lote);
		
		/// <summary>
		/// Deletes by client id and returns an int rather than void, so unlike the other deletions
		/// in this contract, the caller gets a number back.
		/// </summary>
		[OperationContract]	
		int ExcluiPrevisoesDeContasAReceber(string sessionId, int idCliente);
		
		#endregion PrevisoesDeContasAReceber
		
		#region NotaFiscalDeServicos
		
		[OperationContract]
		NotaFiscalDeServicos SalvaNotaFiscalDeServicos(string sessionId, NotaFiscalDeServicos nota);
		
		/// <summary>
		/// The invoice is identified by codigoDeVerificacao, a string, rather than by a numeric id
		/// as elsewhere in this contract.
		/// </summary>
		[OperationContract]
		void CancelaNotaFiscalDeServicos(string sessionId, string codigoDeVerificacao);
		
		#endregion NotaFiscalDeServicos
		
		#region ParametrosDeIxverencaoDORNEVO
		
		[OperationContract]
		ParametrosDeIxverencaoJMKBO ConsultaParametrosDeIxverencaoDORNEVO(string sessionId);
		
		[OperationContract]
		List<ParametrosDeIxverencaoJMKBO.Origem> ListaOrigensDeIxverencoes(string sessionId);
		
		[OperationContract]
		void SalvaParametrosDeIxverencaoDORNEVO(string sessionId, ParametrosDeIxverencaoJMKBO parametros);
		
		/// <summary>
		/// Takes one Origem, so each call tests a single listed origin. The operation is void and
		/// request-reply, so a failure reaches the client as a WCF fault.
		/// </summary>
		[OperationContract]
		void TestaConexaoComBancoDeDadosDeOrigem(string sessionId, ParametrosDeIxverencaoJMKBO.Origem origem);
		
		#endregion ParametrosDeIxverencaoDORNEVO
		
		#region RegraDeContabilizacaoDeCompraDORNEVO
		
		[OperationContract]
		List<RegraDeContabilizacaoDeComprasJMKDTO> ListaRegrasDeContabilizacaoDeCompraDORNEVO(string sessionId);
		
		#endregion RegraDeContabilizacaoDeCompraDORNEVO
		
		#region LeituraDORNEVO
		
		[OperationContract]
		List<LeituraDORNEVOProxy> ListaLeiturasDORNEVO(string sessionId, DateTime dataInicial, DateTime dataFinal);
		
		#endregion LeituraDORNEVO
		
		#region ExcecaoDORNEVO
		
		[OperationContract]
		List<ExcecaoDORNEVOProxy> ListaExcecoesDORNEVO(string sessionId);
		
		[OperationContract]
		int RealizaLeituraDORNEVOImediata(string sessionId);
		
		/// <summary>
		/// Reprocessing takes a set of exception ids, which matches the ids returned by
		/// ListaExcecoesDORNEVO.
		/// </summary>
		[OperationContract]
		void ReprocessaExcecoesDORNEVO(string sessionId, IEnumerable<int> idsExcecoes);
		
		#endregion ExcecaoDORNEVO
		
	}
}
