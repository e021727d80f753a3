/*
 * Exposes fuel-supply (abastecimento) operations as session-bound calls. Each method validates the
 * session, opens the unit of work for it, delegates to a repository, manager or report builder,
 * and finalizes the unit of work in a finally block. Save and delete also run inside a
 * transaction: they record an audit entry through TransacaoRealizadaService before committing, and
 * roll back and rethrow on any exception.
 */
using System;
using System.Collections.Generic;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.manager;
using BusinessObjects.repository;
using BusinessObjects.service;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using BusinessObjects.builder;

namespace SelleZaDataServices.services {
	public class FrotaService : IFrotaService {
		public IEnumerable<AbastecimentoDeCombustivelProxy> ListaAbastecimentosDeCombustivel(string sessionId, DateTime dataInicial,DateTime dataFinal, int idUsuario)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				// Init runs only after the session is validated, and the finally below runs
				// FinalizeWork whether the query returns or throws.
				WorkingUnit.Init(sessionId);
				
				return new AbastecimentoDeCombustivelRepository().ListaAbastecimentos(dataInicial, dataFinal, idUsuario);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public AbastecimentoDeCombustivel ConsultaAbastecimentoDeCombustivel(string sessionId, int idAbastecimento)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				return new AbastecimentoDeCombustivelManager().Consulta(idAbastecimento);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public AbastecimentoDeCombustivel SalvaAbastecimentoDeCombustivel(string sessionId, AbastecimentoDeCombustivel abastecimento)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);

			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				// Inicia a transação
				WorkingUnit.StartTransaction();

				// Computed before saving, so it reflects the incoming Id: Id 0 audits as
				// "INCLUSÃO", while Id 15 audits as "ALTERAÇÃO".
				string evento = abastecimento.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

				// Valida se o horímetro ou odômetro é obrigatório
				bool horimetroObrigatorio = new ParametroDeSistemaRepository().ValorDeParametroAsBool("HORIMETRO_OBRIGATORIO_ABASTECIMENTOS");
				// The meter check runs only when the system parameter is true and the supply is
				// tied to an asset item; an item with no history skips validation.
				if(horimetroObrigatorio && abastecimento.IdItemDeImobilizado != null){
					HistoricoDeHorimetroOdometroBO historico = new HistoricoDeHorimetroOdometroRepository().ConsultaHistorico(abastecimento.IdItemDeImobilizado.Value);
					if(historico != null)
						historico.Valida(abastecimento.DataReferencia, (decimal)abastecimento.HorimetroOdometro);
				}

				abastecimento = new AbastecimentoDeCombustivelManager().Salva(abastecimento);
				// The returned object comes from a fresh Consulta by the saved Id, not from the
				// object Salva returned.
				abastecimento = new AbastecimentoDeCombustivelManager().Consulta(abastecimento.Id);
				
				// Audita
				new TransacaoRealizadaService().Salva(sessionId, "ABASTECIMENTOS", evento, abastecimento.Id);
				
				WorkingUnit.CommitTransaction();

				return abastecimento;
			}catch(Exception){
				// Rolling back discards the saved supply and its audit entry together, so a failed
				// call leaves no partial record.
				WorkingUnit.RollbackTransaction();
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public void ExcluiAbastecimentoDeCombustivel(string sessionId, int idAbastecimento)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);

			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				// Inicia a transação
				WorkingUnit.StartTransaction();

				// Consulta o movimento de estoque
				MovimentoDeEstoque movimentoDeEstoque = new MovimentoDeEstoqueDAO().Consulta("AbastecimentoDeCombustivel", idAbastecimento);
				// A missing stock movement throws before anything is deleted, and the catch rolls
				// back the transaction.
				if(movimentoDeEstoque == null)
					throw new Exception("Movimento de estoque não encontrado!");

				// Exclui o movimento de estoque e o lançamento contábil
				new MovimentoDeEstoqueDAO().Exclui(movimentoDeEstoque);
				// The stock movement and its accounting entry are deleted before the supply
				// itself; all three deletions and the audit commit or roll back as one
				// transaction.
				new LancamentoContabilManager().Exclui(movimentoDeEstoque);

				// Exclui o abastecimento
				new AbastecimentoDeCombustivelRepository().ExcluiAbastecimento(idAbastecimento);
				
				// Audita
				new TransacaoRealizadaService().Salva(sessionId, "ABASTECIMENTOS", "EXCLUSÃO", idAbastecimento);
				
				WorkingUnit.CommitTransaction();
			}catch(Exception){
				WorkingUnit.RollbackTransaction();
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public IEnumerable<ConsumoDeCombustivelDTO> ListaConsumosDeCombustivel(string sessionId, DateTime dataInicial, DateTime dataFinal)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);
				
				return new RelatorioDeConsumoDeCombustivelBuilder().MontaRelatorio(dataInicial, dataFinal);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}
	}
}
