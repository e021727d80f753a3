using System;
using System.Collections.Generic;
using BusinessObjects.dataContext;
using BusinessObjects.manager;
using Domain.entity;
using Domain.view;
using BusinessObjects.service;
using BusinessObjects.dao;
using BusinessObjects.builder;
using Domain.dto;
using Domain.proxy;
using System.Linq;
using BusinessObjects.repository;
using Domain.bo;

namespace SelleZaDataServices.services {
	public class EstoquesService2 : IEstoquesService2 {
		public IEnumerable<View_ultimoSaldoDeEstoque> ListaUltimosSaldosDeEstoque(string sessionId)
		{
			// Valida sessão
			SessionController.ValidateSession(sessionId);

			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				// Every call validates the session before Init. FinalizeWork always runs, even
				// when the call fails.
				return new UltimosSaldosDeEstoqueDAO().Lista();
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public IEnumerable<EnderecoDeEstoque> ListaEnderecosDeEstoque(string sessionId, int idLocalDeArmazenagem)
		{
			// Valida sessão
			SessionController.ValidateSession(sessionId);

			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				return new EnderecoDeEstoqueManager().Lista(idLocalDeArmazenagem);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public EnderecoDeEstoque ConsultaEnderecoDeEstoque(string sessionId, int idItemDeEstoque, int idLocalDeArmazenagem)
		{
			// Valida sessão
			SessionController.ValidateSession(sessionId);

			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				return new EnderecoDeEstoqueManager().Consulta(idItemDeEstoque, idLocalDeArmazenagem);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		/// <summary>
		/// Deletion and its audit entry are committed or rolled back together.
		/// </summary>
		public void ExcluiEnderecoDeEstoque(string sessionId, EnderecoDeEstoque enderecoDeEstoque)
		{
			// Valida sessão
			SessionController.ValidateSession(sessionId);

			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				// Inicia uma transação
				WorkingUnit.StartTransaction();

				// Exclui o endereço de estoque
				new EnderecoDeEstoqueManager().Exclui(enderecoDeEstoque);

				// Audita
				new TransacaoRealizadaService().Salva(sessionId, "ENDEREÇO DE ESTOQUE", "EXCLUSÃO", enderecoDeEstoque.Id);

				WorkingUnit.CommitTransaction();
			}catch(Exception){
				WorkingUnit.RollbackTransaction();
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public EnderecoDeEstoque SalvaEnderecoDeEstoque(string sessionId, EnderecoDeEstoque enderecoDeEstoque)
		{
			// Valida sessão
			SessionController.ValidateSession(sessionId);

			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				// Inicia uma transação
				WorkingUnit.StartTransaction();

				// The audit event is chosen before saving, because Salva assigns the Id. For
				// example, an Id of 0 is recorded as INCLUSÃO even though the saved entity then
				// has a new nonzero Id.
				string evento = enderecoDeEstoque.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

				// Salva o endereço de estoque
				enderecoDeEstoque = new EnderecoDeEstoqueManager().Salva(enderecoDeEstoque);

				// Audita
				new TransacaoRealizadaService().Salva(sessionId, "ENDEREÇO DE ESTOQUE", evento, enderecoDeEstoque.Id);

				WorkingUnit.CommitTransaction();

				return enderecoDeEstoque;
			}catch(Exception){
				WorkingUnit.RollbackTransaction();
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public IEnumerable<string> ListaSecoesPorLocalDeArmazenagem(string sessionId, int idLocalDeArmazenagem)
		{
			// Valida sessão
			SessionController.ValidateSession(sessionId);

			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				return new EnderecoDeEstoqueManager().ListaSecoes(idLocalDeArmazenagem);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public IEnumerable<string> ListaPrateleirasPorLocalDeArmazenagem(string sessionId, int idLocalDeArmazenagem)
		{
			// Valida sessão
			SessionController.ValidateSession(sessionId);

			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				return new EnderecoDeEstoqueManager().ListaPrateleiras(idLocalDeArmazenagem);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public List<BalancaProxy> ListaBalancas(string sessionId)
		{
			// Valida sessão
			SessionController.ValidateSession(sessionId);

			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				return new BalancaRepository().ListaBalancas();
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public List<BalancaProxy> ListaBalancasAutorizadas(string sessionId, int idUsuario)
		{
			// Valida sessão
			SessionController.ValidateSession(sessionId);

			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				return new BalancaRepository().ListaBalancasAutorizadas(idUsuario);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public Domain.bo.Balanca ConsultaBalanca(string sessionId, int id)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);
				
				// Consulta a balança
				return new BalancaRepository().ConsultaBalanca(id);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public Domain.bo.Balanca ConsultaBalancaVinculadaAComputador(string sessionId, string nomeDoComputador)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);
				
				// Consulta a balança
				return new BalancaRepository().ConsultaBalancaVinculadaAComputador(nomeDoComputador);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public Domain.bo.Balanca SalvaBalanca(string sessionId, Domain.bo.Balanca balanca)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);
				
				// Inicia uma transação
				WorkingUnit.StartTransaction();

				// The event is decided before saving, since SalvaBalanca fills balanca.Id on
				// insert. The same object is then audited and returned.
				string evento = balanca.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
				
				// Salva a balança
				new BalancaRepository().SalvaBalanca(balanca);

				// Audita
				new TransacaoRealizadaService().Salva(sessionId, "BALANÇAS", evento, balanca.Id);

				WorkingUnit.CommitTransaction();

				return balanca;
			}catch(Exception){
				WorkingUnit.RollbackTransaction();
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public void ExcluiBalanca(string sessionId, int id)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);
				
				// Inicia uma transação
				WorkingUnit.StartTransaction();
				
				// Exclui a balança
				new BalancaRepository().ExcluiBalanca(id);

				// Audita
				new TransacaoRealizadaService().Salva(sessionId, "BALANÇAS", "EXCLUSÃO", id);

				WorkingUnit.CommitTransaction();
			}catch(Exception){
				WorkingUnit.RollbackTransaction();
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		/// <summary>
		/// Locking overwrites any existing lock without checking who holds it. The time and user
		/// are taken from the server clock and from the session.
		/// </summary>
		public Domain.bo.Balanca BloqueiaBalanca(string sessionId, int id)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);
				
				// Inicia uma transação
				WorkingUnit.StartTransaction();
				
				// Consulta a balança
				BalancaRepository repositorio = new BalancaRepository();
				Domain.bo.Balanca balanca = repositorio.ConsultaBalanca(id);

				if(balanca == null)
					throw new Exception("Balança não encontrada!");

				// Faz o bloqueio da balança
				Usuario usuario = SessionController.GetSession(sessionId).Usuario;
				// DataEHoraDoBloqueio, IdUsuarioBloqueador and NomeDoUsuarioBloqueador are set and
				// cleared together. BalancaBloqueada tests the date, while the upload checks test
				// the user id, so they must stay in step.
				balanca.DataEHoraDoBloqueio = DateTime.Now;
				balanca.IdUsuarioBloqueador = usuario.Id;
				balanca.NomeDoUsuarioBloqueador = usuario.Nome;
				
				// Salva a balança
				repositorio.SalvaBalanca(balanca);

				// Audita
				new TransacaoRealizadaService().Salva(sessionId, "BALANÇAS", "BLOQUEIO", id);

				WorkingUnit.CommitTransaction();

				return balanca;
			}catch(Exception){
				WorkingUnit.RollbackTransaction();
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public Domain.bo.Balanca DesbloqueiaBalanca(string sessionId, int id)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);
				
				// Inicia uma transação
				WorkingUnit.StartTransaction();
				
				// Consulta a balança
				BalancaRepository repositorio = new BalancaRepository();
				Domain.bo.Balanca balanca = repositorio.ConsultaBalanca(id);

				if(balanca == null)
					throw new Exception("Balança não encontrada!");

				// Faz o desbloqueio da balança
				balanca.DataEHoraDoBloqueio = null;
				balanca.IdUsuarioBloqueador = null;
				// An unlocked scale has an empty name rather than null. The same value is used
				// when SalvaPesagens releases the lock.
				balanca.NomeDoUsuarioBloqueador = string.Empty;
				
				// Salva a balança
				repositorio.SalvaBalanca(balanca);

				// Audita
				new TransacaoRealizadaService().Salva(sessionId, "BALANÇAS", "DESBLOQUEIO", id);

				WorkingUnit.CommitTransaction();
				
				return balanca;
			}catch(Exception){
				WorkingUnit.RollbackTransaction();
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public bool BalancaBloqueada(string sessionId, int idBalanca)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);
				
				// Consulta a balança
				BalancaRepository repositorio = new BalancaRepository();
				Domain.bo.Balanca balanca = repositorio.ConsultaBalanca(idBalanca);

				if(balanca == null)
					throw new Exception("Balança não encontrada!");
				
				// Locked means a lock time is present. A missing scale throws instead of returning
				// false.
				return balanca.DataEHoraDoBloqueio != null;
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public List<PesagemProxy> ListaPesagensProxy(string sessionId, int idBalanca, DateTime dataInicial, DateTime dataFinal)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);
				
				// Lista as pesagens
				return new PesagemRepository().ListaPesagensProxy(idBalanca, dataInicial, dataFinal);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		/// <summary>
		/// Reading weighings for download also locks the scale for the current user. A later
		/// SalvaPesagens by that same user then releases the lock.
		/// </summary>
		public List<Domain.bo.Pesagem> ListaPesagens(string sessionId, int idBalanca, DateTime dataInicial, DateTime dataFinal)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);
				
				// Inicia uma transação
				WorkingUnit.StartTransaction();

				// Busca a balança para validar o bloqueio
				Domain.bo.Balanca balanca = new BalancaRepository().ConsultaBalanca(idBalanca);

				if(balanca == null)
					throw new Exception("Balança não encontrada!");
				
				// A scale already locked by anyone, the caller included, cannot be listed again
				// until it is unlocked. The error message names the user who holds the lock.
				if(balanca.IdUsuarioBloqueador != null)
					throw new Exception(string.Format("Balança bloqueada por {0}!", balanca.NomeDoUsuarioBloqueador));
				
				// Lista as pesagens
				List<Domain.bo.Pesagem> pesagens = new PesagemRepository().ListaPesagens(idBalanca, dataInicial, dataFinal);
				
				// Bloqueia a balança
				Usuario usuario = SessionController.GetSession(sessionId).Usuario;
				balanca.IdUsuarioBloqueador = usuario.Id;
				balanca.NomeDoUsuarioBloqueador = usuario.Nome;
				balanca.DataEHoraDoBloqueio = DateTime.Now;
				new BalancaRepository().SalvaBalanca(balanca);

				// Audita
				new TransacaoRealizadaService().Salva(sessionId, "BALANÇAS", "BLOQUEIO", balanca.Id);

				WorkingUnit.CommitTransaction();
				
				return pesagens;
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		/// <summary>
		/// Only weighings tied to the session user are listed. The user id comes from the session,
		/// not from the caller.
		/// </summary>
		public List<PesagemProxy> ListaPesagensSemVinculo(string sessionId)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				// Busca o Id do usuário
				int idDoUsuario = SessionController.GetSession(sessionId).Usuario.Id;
				
				// Lista as pesagens
				return new PesagemRepository().ListaPesagensSemVinculo(idDoUsuario);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}
		
		public List<PesagemProxy> ListaPesagensDeExpedicaoSemVinculo(string sessionId)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				// Busca o Id do usuário
				int idDoUsuario = SessionController.GetSession(sessionId).Usuario.Id;
				
				// Lista as pesagens
				return new PesagemRepository().ListaPesagensDeExpedicaoSemVinculo(idDoUsuario);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public List<PesagemProxy> ListaPesagensDeRecepcaoSemVinculo(string sessionId)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				// Busca o Id do usuário
				int idDoUsuario = SessionController.GetSession(sessionId).Usuario.Id;
				
				// Lista as pesagens
				return new PesagemRepository().ListaPesagensDeRecepcaoSemVinculo(idDoUsuario);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public List<MotoristaDTO> ListaMotoristas(string sessionId)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);

				// Busca a lista de motoristas
				return new PesagemRepository().ListaMotoristas();
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}
		
		public Domain.bo.Pesagem ConsultaPesagem(string sessionId, int idPesagem)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);

			// Inicia o Unit Of Work
			try{
				WorkingUnit.Init(sessionId);

				// Consulta a pesagem
				return new PesagemRepository().ConsultaPesagem(idPesagem);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}
		
		public Domain.bo.Pesagem SalvaPesagem(string sessionId, Domain.bo.Pesagem pesagem)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);

			// Inicia o Unit Of Work
			try{
				WorkingUnit.Init(sessionId);
				
				// Inicia uma transação
				WorkingUnit.StartTransaction();
				
				// Salva a pesagem no banco
				string evento = pesagem.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
				new PesagemRepository().SalvaPesagem(pesagem);

				// Audita
				new TransacaoRealizadaService().Salva(sessionId, "PESAGENS", evento, pesagem.Id);

				WorkingUnit.CommitTransaction();

				return pesagem;
			}catch(Exception){
				WorkingUnit.RollbackTransaction();
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}

		public List<Domain.bo.Pesagem> SalvaPesagens(string sessionId, IEnumerable<Domain.bo.Pesagem> pesagens, bool manterBloqueio)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				WorkingUnit.Init(sessionId);
				
				// Inicia uma transação
				WorkingUnit.StartTransaction();

				// Busca os detalhes da balança
				int idBalanca = pesagens.First().IdBalanca;
				Domain.bo.Balanca balanca = new BalancaRepository().ConsultaBalanca(idBalanca);

				if(balanca == null)
					throw new Exception("Balança não encontrada!");

				// Uploading requires an existing lock. A scale with no locking user is refused, so
				// weighings cannot be saved without first going through ListaPesagens or
				// BloqueiaBalanca.
				if(balanca.IdUsuarioBloqueador == null)
					throw new Exception("A balança não foi previamente bloqueada!");

				// Busca o usuário que fez o login
				int idDoUsuario = SessionController.GetSession(sessionId).Usuario.Id;

				// Only the user who holds the lock may upload weighings, so a scale locked by
				// someone else rejects the whole batch before anything is written.
				if(balanca.IdUsuarioBloqueador != idDoUsuario || balanca.IdUsuarioBloqueador == null)
					throw new Exception("Balança bloqueada por outro usuário!");
				
				// Salva os dados das pesagens
				new PesagemRepository().SalvaPesagens(pesagens);
				
				// Desbloqueia a balança
				if(manterBloqueio == false){
					balanca.DataEHoraDoBloqueio = null;
					balanca.IdUsuarioBloqueador = null;
					balanca.NomeDoUsuarioBloqueador = string.Empty;
					new BalancaRepository().SalvaBalanca(balanca);

					// Audita
					new TransacaoRealizadaService().Salva(sessionId, "BALANÇAS", "DESBLOQUEIO", balanca.Id);
				}

				// Audita as pesagens
				int[] idsDasPesagens = pesagens.Select(p => p.Id).ToArray();
				// The cast picks the overload that logs one audit entry per id. The ids are read
				// after SalvaPesagens, so newly inserted weighings show their generated ids here.
				new TransacaoRealizadaService().Salva(sessionId, "PESAGENS", "UPLOAD", (IEnumerable<int>)idsDasPesagens);

				WorkingUnit.CommitTransaction();

				// The result is a list of the same objects passed in, now carrying the ids
				// assigned by the save.
				return pesagens.ToList();
			}catch(Exception){
				WorkingUnit.RollbackTransaction();
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}
		
		public EstoquePorUnidadeDeNegocioDTO MontaRelatorioDeEstoquePorUnidadeDeNegocio(string sessionId, IEnumerable<int> idsEmpresas, IEnumerable<int> idsUnidadesDeNegocio)
		{
			// Valida a sessão
			SessionController.ValidateSession(sessionId);
			
			// Inicia o Unit of Work
			try{
				// Stock records are recalculated before the report is built, so the report
				// reflects current movements.
				WorkingUnit.Init(sessionId);

				// Comando usado para atualizar as fichas de estoque
				new RecalculadorDeFichaDeEstoque().Recalcula();
				
				return new EstoquePorUnidadeDeNegocioBuilder().MontaRelatorio(idsEmpresas, idsUnidadesDeNegocio);
			}catch(Exception){
				throw;
			}finally{
				WorkingUnit.FinalizeWork();
			}
		}
	}
}
