/*
 * Exposes IRPF accounting operations: maintaining its chart of accounts, importing accounts from
 * the management chart, storing opening balances, generating retroactive entries and building
 * reports through builder classes. Every method validates the session before its try block, then
 * opens a WorkingUnit for that session and calls FinalizeWork in finally. Write operations add
 * StartTransaction, make the change, record an audit entry through TransacaoRealizadaService.Salva
 * where they keep one, and then commit; any exception rolls the transaction back and is rethrown.
 * Read operations only delegate to a repository or a builder while the unit is open.
 */
using System;
using System.Collections.Generic;
using BusinessObjects.builder;
using BusinessObjects.cache;
using BusinessObjects.dataContext;
using BusinessObjects.htmlBuilder;
using BusinessObjects.repository;
using BusinessObjects.service;
using Domain.bo;
using Domain.dto;
using Domain.interfaces;
using Domain.vo;
using Domain.factory;
using System.Linq;

namespace SelleZaDataServices.services {

	public class IRPFService : IIRPFService {

		public byte[] AlteraSituacaoDeContaIRPF(string sessionId, int idContaContabil, bool isAtiva) {
			SessionController.ValidateSession(sessionId);
			try {
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();
				// The audit action label follows the requested state: true is logged as ATIVAÇÃO
				// and false as DESATIVAÇÃO.
				string descricaoTransacao = (isAtiva) ? "ATIVAÇÃO" : "DESATIVAÇÃO"; 
				ContaIRPFBO conta = new ContaIRPFRepository().ConsultaConta(idContaContabil);
				// A missing account throws inside the transaction, so the catch block rolls back
				// before the error reaches the caller.
				if (conta == null)
					throw new Exception("Conta não localizada!");
				conta.Repositorio = new Repositorio();
				conta.AlteraSituacao(isAtiva, true);
				// The audit entry is written in the same transaction as the status change, so the
				// two commit or roll back together.
				new TransacaoRealizadaService().Salva(sessionId, "PLANO DE CONTAS PARA IRPF", descricaoTransacao, idContaContabil);
				WorkingUnit.CommitTransaction();
				return conta.TimeStamp;
			}
			catch (Exception) {
				WorkingUnit.RollbackTransaction();
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}	
		}

		public ContaIRPFDTO SalvaContaIRPF(string sessionId, ContaIRPFDTO conta) {
			SessionController.ValidateSession(sessionId);
			try {
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();
				// Id 0 marks a new account, so the audit logs INCLUSÃO; any other id logs
				// ALTERAÇÃO.
				string descricaoTransacao = (conta.Id == 0) ? "INCLUSÃO" : "ALTERAÇÃO"; 
				ContaIRPFBO contaIRPF = new ContaIRPFFactory().Cria(conta);
				contaIRPF.Repositorio = new Repositorio();
				contaIRPF.Salva(true);
				// Generated values are copied back into the incoming DTO before the audit entry is
				// written, so an inclusion is logged under the newly assigned Id and not under 0.
				conta.Id = contaIRPF.Id;
				conta.TimeStamp = contaIRPF.TimeStamp;
				conta.CodigoReduzido = contaIRPF.CodigoReduzido;
				new TransacaoRealizadaService().Salva(sessionId, "PLANO DE CONTAS PARA IRPF", descricaoTransacao, conta.Id);
				WorkingUnit.CommitTransaction();
				return conta;
			}
			catch (Exception) {
				WorkingUnit.RollbackTransaction();
				// Besides rolling back, this drops the cache entry keyed by the session's database
				// name.
				CacheProvider.RemoveCache(SessionController.GetSession(sessionId).NomeDoBancoDeDados);
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}	
		}

		public void ExcluiContaIRPF(string sessionId, int idConta) {
			SessionController.ValidateSession(sessionId);
			try {
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();
				// The deletion and its audit record share one transaction, so a failure in either
				// undoes both.
				new ContaIRPFRepository().Exclui(idConta);
				new TransacaoRealizadaService().Salva(sessionId, "PLANO DE CONTAS PARA IRPF", "EXCLUSÃO", idConta);
				WorkingUnit.CommitTransaction();
			}
			catch (Exception) {
				WorkingUnit.RollbackTransaction();
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}	
		}

		public List<ContaIRPFDTO> ListaContasIRPF(string sessionId) {
			SessionController.ValidateSession(sessionId);
			try {
				WorkingUnit.Init(sessionId);
				return new ContaIRPFRepository().ListaContasDTO();
			}
			catch (Exception) {
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}	
		}

		public void ImportaPlanoDeContasGerencial(string sessionId) {
			SessionController.ValidateSession(sessionId);
			try {
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();
				new ContaIRPFRepository().ImportaPlanoDeContasGerencial();
				// After the import, the accounts are listed again and every id returned goes into
				// a single audit record.
				var idContasIRPF = new ContaIRPFRepository().ListaContas().Select(c => c.Id).ToArray();
				new TransacaoRealizadaService().Salva(sessionId, "PLANO DE CONTAS PARA IRPF", "INCLUSÃO", idContasIRPF);
				WorkingUnit.CommitTransaction();
			}
			catch (Exception) {
				WorkingUnit.RollbackTransaction();
				CacheProvider.RemoveCache(SessionController.GetSession(sessionId).NomeDoBancoDeDados);
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}	
		}

		public DemonstrativoDeResultadoIRPFBO GeraDemonstrativoDeResultadoParaIRPF(string sessionId, FiltroDoDemonstrativoDeResultadoIRPFDTO filtro) {
			SessionController.ValidateSession(sessionId);
			try {
				WorkingUnit.Init(sessionId);
				// The builder runs inside the WorkingUnit opened for this session, and its result
				// is returned unchanged.
				var demonstrativo =  new DemonstrativoDeResultadoIRPFBuilder().MontaDemonstrativo(filtro);	
                return demonstrativo;
			}
			catch (Exception) {
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}	
		}

		public RazaoIRPFBO ConsultaRazaoParaIRPF(string sessionId, FiltroDoRazaoIRPFDTO filtro) {
			SessionController.ValidateSession(sessionId);
			try {
				WorkingUnit.Init(sessionId);
				return new RazaoIRPFBuilder().MontaRazao(filtro);	
			}
			catch (Exception) {
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}	
		}

		public LivroRazaoIRPFDTO ConsultaLivroRazaoParaIRPF(string sessionId, FiltroDoLivroRazaoIRPFDTO filtro) {
			SessionController.ValidateSession(sessionId);
			try {
				WorkingUnit.Init(sessionId);
				return new LivroRazaoIRPFBuilder().MontaLivroRazao(filtro);	
			}
			catch (Exception) {
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}	
		}

		public LivroDiarioIRPFDTO ConsultaLivroDiarioParaIRPF(string sessionId, FiltroDoLivroDiarioIRPFDTO filtro) {
			SessionController.ValidateSession(sessionId);
			try {
				WorkingUnit.Init(sessionId);
				var livroDiario = new LivroDiarioIRPFBuilder().MontaLivroDiario(filtro);
                return livroDiario;
			}
			catch (Exception) {
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}	
		}

		public SaldosIniciaisIRPFContainerDTO ListaSaldosIniciaisIRPF(string sessionId, int idEmpresa) {
			SessionController.ValidateSession(sessionId);
			try {
				WorkingUnit.Init(sessionId);
				// idEmpresa selects which company's opening balances are loaded; the container
				// that comes back has the same type that SalvaSaldosIniciaisIRPF accepts.
				return new SaldoInicialIRPFRepository().ListaSaldos(idEmpresa);
			}
			catch (Exception) {
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}	
		}

		public void SalvaSaldosIniciaisIRPF(string sessionId, SaldosIniciaisIRPFContainerDTO container) {
			SessionController.ValidateSession(sessionId);
			try {
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();
				new SaldoInicialIRPFRepository().SalvaSaldos(container);
				// The audit record for opening balances is keyed by the company name stored in the
				// container, not by an id.
				new TransacaoRealizadaService().Salva(sessionId, "SALDOS INICIAIS IRPF", "ALTERAÇÃO", container.NomeDaEmpresa);
				WorkingUnit.CommitTransaction();
			}
			catch (Exception) {
				WorkingUnit.RollbackTransaction();
				CacheProvider.RemoveCache(SessionController.GetSession(sessionId).NomeDoBancoDeDados);
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}	
		}

        public BalanceteDTO ConsultaBalancete(string sessionId, FiltroDoBalanceteIRPFDTO filtro) 
        {
			SessionController.ValidateSession(sessionId);
			try {
				WorkingUnit.Init(sessionId);
				var balancete = new BalanceteIRPFBuilder().MontaBalancete(filtro);
				return balancete;
			}
			catch (Exception) {
				throw;
			}
			finally {
			    WorkingUnit.FinalizeWork();	
			}
        }

        public void GeraLancamentosRetroativos(string sessionId, DateTime dataInicial)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Retroactive entries run inside a transaction but, unlike the other writes in
                // this class, they record no audit entry.
                var gerador = new GeradorDeLancamentosRetroativosIRPF();
                gerador.GeraLancamentos(dataInicial);
                WorkingUnit.CommitTransaction();
            }
            catch(Exception) {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally {
				WorkingUnit.FinalizeWork();	
            }
        }
	}
}
