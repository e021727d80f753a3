/*
 * Runs two daily background jobs on System.Threading timers that e-mail obligation reminders, one
 * to clients and one to users, across each database in AppDataContext.Parameters.DatabaseNames.
 * Inicializa creates both timers once: the client job first fires ten seconds after start-up and
 * the user job at the next 12:30, each repeating every 24 hours. For each database, a job opens a
 * WorkingUnit transaction, reads its settings from system parameters, picks a notice number for
 * each scheduled obligation, sends the mail, and records the notices before committing. Static
 * flags make a timer tick return at once while the previous run of the same job is still working.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.entity;
using BusinessObjects.repository;
using Domain.proxy;
using BusinessObjects.dataContext;
using BusinessObjects.manager;
using Domain.factory;
using Domain.bo;
using Domain.dto;
using Domain.constants;

namespace BusinessObjects.service
{
	public class NotificacoesDeObrigacoesService
	{
		/// <summary>
		/// Static, so the timers are set up at most once per process; later Inicializa calls return
		/// immediately.
		/// </summary>
		private static bool inicializado = false;
		/// <summary>
		/// Kept in static fields so the timers stay referenced; Inicializa disposes an existing one
		/// before replacing it.
		/// </summary>
		private static System.Threading.Timer timerClientes = null;
		private static System.Threading.Timer timerUsuarios = null;
		private static System.Threading.TimerCallback callbackClientes;
		private static System.Threading.TimerCallback callbackUsuarios;
		/// <summary>
		/// Set while a run is processing a database and cleared in finally, so a tick arriving
		/// during a long run returns instead of overlapping it.
		/// </summary>
		private static bool notificandoClientes;
		private static bool notificandoUsuarios;

		public static void Inicializa()
		{
			if (inicializado)
				return;

			inicializado = true;

			if (timerClientes != null)
				timerClientes.Dispose();

			if (timerUsuarios != null)
				timerUsuarios.Dispose();

			// Start time is now plus ten seconds, so the past-time check below does not move it
			// and dueTime comes out at about 10000 ms.
			DateTime inicioClientes = DateTime.Now.AddSeconds(10);
			if (DateTime.Now > inicioClientes)
				inicioClientes = inicioClientes.AddDays(1);

			var tmpClientes = inicioClientes - DateTime.Now;
			var dueTimeClientes = (int)tmpClientes.TotalMilliseconds;
			// 24 hours is 86,400,000 ms, which fits in an int, so the cast does not overflow.
			var periodoClientes = (int)(new TimeSpan(24, 0, 0).TotalMilliseconds);
			callbackClientes = new System.Threading.TimerCallback(notificaClientes);
			timerClientes = new System.Threading.Timer(callbackClientes, null, dueTimeClientes, periodoClientes);

			// Daily at 12:30: started at 14:00, the start moves to tomorrow's 12:30, giving a
			// dueTime of 22.5 hours, or 81,000,000 ms.
			DateTime inicioUsuarios = DateTime.Today.AddHours(12).AddMinutes(30);
			if (DateTime.Now > inicioUsuarios)
				inicioUsuarios = inicioUsuarios.AddDays(1);

			var tmpUsuarios = inicioUsuarios - DateTime.Now;
			var dueTimeUsuarios = (int)tmpUsuarios.TotalMilliseconds;
			var periodoUsuarios = (int)(new TimeSpan(24, 0, 0).TotalMilliseconds);
			callbackUsuarios = new System.Threading.TimerCallback(notificaUsuarios);
			timerUsuarios = new System.Threading.Timer(callbackUsuarios, null, dueTimeUsuarios, periodoUsuarios);
		}

		private static void notificaClientes(Object stateInfo)
		{
			if (notificandoClientes)
				return;

			try
			{
				// Each database gets its own unit of work and transaction; an exception in one
				// leaves the loop, so the databases after it are skipped in that run.
				foreach (string databaseName in AppDataContext.Parameters.DatabaseNames)
				{
					notificandoClientes = true;

					WorkingUnit.InitWithoutSession(databaseName);

					WorkingUnit.StartTransaction();

					var baseAtual = WorkingUnit.GetDb();

					// Per-database switch; when off, the transaction is rolled back and the unit
					// of work finalized before moving on, so nothing is left open.
					var disponivel = new ParametroDeSistemaRepository().ValorDeParametroAsBool("NOTIFICAR_CLIENTES_SOBRE_OBRIGACOES");
					if (!disponivel)
					{
						WorkingUnit.RollbackTransaction();
						WorkingUnit.FinalizeWork();
						continue;
					}

					var obrigacoes = new ObrigacaoAgendadaRepository().ListaObrigacoesParaNotificacaoDeClientes();

					if (!obrigacoes.Any())
					{
						WorkingUnit.RollbackTransaction();
						WorkingUnit.FinalizeWork();
						continue;
					}

					// Missing configuration throws here, ending the run for this database and
					// every one after it.
					var assuntoEmail = new ParametroDeSistemaRepository().ValorDeParametro("ASSUNTO_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES");
					if (string.IsNullOrEmpty(assuntoEmail))
						throw new Exception("Assunto do e-mail não definido!");

					var textoEmail = new ParametroDeSistemaRepository().ValorDeParametro("TEXTO_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES");
					if (string.IsNullOrEmpty(textoEmail))
						throw new Exception("Texto do e-mail não definido!");

					var idContaDeEmail =
						new ParametroDeSistemaRepository().ValorDeParametroAsInt(
							"CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES");
					var conta = new ContaDeEmailDAO().Consulta(idContaDeEmail);
					if (conta == null)
						throw new Exception("Conta de email não encontrada!");

					// Keyed by obligation id so each scheduled entry finds its rule; ToDictionary
					// throws on duplicate ids.
					var obrigacoesDict = new ObrigacaoDAO().Lista().ToDictionary(o => o.Id);

					// so vai buscar notificacoes enviadas nos ultimos 90 dias
					var notificacoesLookup = new NotificacaoDeObrigacaoRepository().ListaNotificacoesDeClientes(DateTime.Today.AddDays(-90), DateTime.Today).ToLookup(n => n.IdCliente);

					// Links between clients and obligations, grouped by client; a client with no
					// links gives an empty group.
					var clientesObrigacoesLookup = new ClienteObrigacaoDAO().Lista().ToLookup(c => c.IdCliente);

					List<NotificacaoDeObrigacaoBO> notificacoes = new List<NotificacaoDeObrigacaoBO>();

					foreach (var obrigacaoAgendada in obrigacoes)
					{
						if (!obrigacaoAgendada.IdObrigacao.HasValue)
							continue;

						if (!obrigacoesDict.ContainsKey(obrigacaoAgendada.IdObrigacao.Value))
							continue;

						var obrigacao = obrigacoesDict[obrigacaoAgendada.IdObrigacao.Value];

						int numeroDoAviso = 0;

						// Overdue entries get notice 3 only when the obligation asks for it; no
						// check against notices already sent is made for this case.
						if (obrigacaoAgendada.DiasFaltantes < 0)
							numeroDoAviso = obrigacao.AvisarClienteAposVencimento ? 3 : 0;
						else
						{
							// The second-notice threshold is tested first so the nearer one wins;
							// with DiasPrimeiroAviso 10 and DiasSegundoAviso 3, 2 days left gives
							// notice 2, 7 gives notice 1 and 12 gives none. A zero threshold turns
							// that notice off.
							if (obrigacao.DiasSegundoAviso != 0 && obrigacaoAgendada.DiasFaltantes <= obrigacao.DiasSegundoAviso )
							{
								// The lookup indexer yields an empty sequence for a client with no
								// recent notices, so a new client causes no key error.
								var notificacoesEnviadas = notificacoesLookup[obrigacaoAgendada.IdCliente];
								// A notice with the same obligation, due date and number recorded
								// in the last 90 days means it was already sent, so the entry is
								// skipped.
								var notificacoesNestaData = notificacoesEnviadas.Where(n => n.IdObrigacao == obrigacaoAgendada.IdObrigacao && n.DataVencimento == obrigacaoAgendada.DataAgendada && n.NumeroDoAviso == 2);
								if (notificacoesNestaData.Any())
									continue;

								numeroDoAviso = 2;
							}
							else if (obrigacao.DiasPrimeiroAviso != 0 && obrigacaoAgendada.DiasFaltantes <= obrigacao.DiasPrimeiroAviso)
							{
								var notificacoesEnviadas = notificacoesLookup[obrigacaoAgendada.IdCliente];
								var notificacoesNestaData = notificacoesEnviadas.Where(n => n.IdObrigacao == obrigacaoAgendada.IdObrigacao && n.DataVencimento == obrigacaoAgendada.DataAgendada && n.NumeroDoAviso == 1);
								if (notificacoesNestaData.Any())
									continue;

								numeroDoAviso = 1;
							}
						}

						// A notice is only built when the client is linked to this obligation.
						if (numeroDoAviso != 0 && clientesObrigacoesLookup.Contains(obrigacaoAgendada.IdCliente))
						{
							var clientesObrigacoes = clientesObrigacoesLookup[obrigacaoAgendada.IdCliente];

							var clienteObrigacao = clientesObrigacoes.Where(o => o.IdObrigacao == obrigacaoAgendada.IdObrigacao).FirstOrDefault();
							
							if (clienteObrigacao != null)
							{
								// Added to the list before sending, so it is recorded even when
								// the e-mail fails.
								var notificacao = new NotificacaoDeObrigacaoFactory().Cria(obrigacaoAgendada, clienteObrigacao, numeroDoAviso);
								notificacoes.Add(notificacao);

								// A failed send is logged and the loop goes on with the next
								// entry.
								try
								{
									var email = new ParametrosParaEmailFactory().CriaEmailDeNotificacaoDeCliente(conta, notificacao, assuntoEmail, textoEmail);
									new EmailSender().Envia(email, null);
								}
								catch (Exception ex)
								{
									new LogNotificacaoDAO().IncluiLog(string.Format("Falha ao enviar notificação: {0}", ex.Message));
								}
							}
						}
					}

					// Notices and the run log are written in the same transaction, committed once
					// per database.
					new NotificacaoDeObrigacaoRepository().Inclui(notificacoes);

					new LogNotificacaoDAO().IncluiLog("Notificação de clientes executada");

					baseAtual.Transaction.Commit();

					WorkingUnit.FinalizeWork();					
				}
			}
			catch (Exception e)
			{
				// Rolls back only the database being processed; those committed earlier in the
				// loop stay committed.
				BusinessObjects.dataContext.WorkingUnit.RollbackTransaction();

				LoggerWriter.Write(string.Format("Notificação de clientes falhou: {0}", e.Message));
			}
			finally
			{
				// Cleared even after a failure so the next tick can run.
				notificandoClientes = false;
			}

		}

		private static void notificaUsuarios(Object stateInfo)
		{
			if (notificandoUsuarios)
				return;

			try
			{
				// Same per-database pattern as the client job, with one e-mail per user instead of
				// one per notice.
				foreach (string databaseName in AppDataContext.Parameters.DatabaseNames)
				{

					notificandoUsuarios = true;

					WorkingUnit.InitWithoutSession(databaseName);

					WorkingUnit.StartTransaction();

					var baseAtual = WorkingUnit.GetDb();

					var disponivel = new ParametroDeSistemaRepository().ValorDeParametroAsBool("NOTIFICAR_USUARIOS_SOBRE_OBRIGACOES");
					if (!disponivel)
					{
						WorkingUnit.RollbackTransaction();
						WorkingUnit.FinalizeWork();
						continue;
					}

					// Unlike the client job, missing settings are logged and only this database is
					// skipped.
					var assuntoEmail = new ParametroDeSistemaRepository().ValorDeParametro("ASSUNTO_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS");
					if (string.IsNullOrEmpty(assuntoEmail))
					{
						LoggerWriter.Write(string.Format("{0}, Assunto do e-mail não definido!", databaseName));
						WorkingUnit.RollbackTransaction();
						WorkingUnit.FinalizeWork();
						continue;
					}

					var textoEmail = new ParametroDeSistemaRepository().ValorDeParametro("TEXTO_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS");
					if (string.IsNullOrEmpty(textoEmail))
					{
						LoggerWriter.Write(string.Format("{0}, Texto do e-mail não definido!", databaseName));
						WorkingUnit.RollbackTransaction();
						WorkingUnit.FinalizeWork();
						continue;
					}

					var idContaDeEmail =
						new ParametroDeSistemaRepository().ValorDeParametroAsInt(
							"CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS");
					var conta = new ContaDeEmailDAO().Consulta(idContaDeEmail);
					if (conta == null)
					{
						LoggerWriter.Write(string.Format("{0}, Conta de email {1} não encontrada!", databaseName, idContaDeEmail));
						WorkingUnit.RollbackTransaction();
						WorkingUnit.FinalizeWork();
						continue;
					}

					// Users without an e-mail address are dropped, since they cannot receive a
					// message.
					var usuarios = new UsuarioManager().Lista(1).Where(u => !string.IsNullOrEmpty(u.Email)).ToList();

					if (!usuarios.Any())
					{
						WorkingUnit.RollbackTransaction();
						WorkingUnit.FinalizeWork();
						continue;
					}

					var obrigacoes =
						new ObrigacaoAgendadaRepository().ListaObrigacoesParaNotificacaoDeUsuarios().ToLookup(o => o.IdUsuario.Value);

					if (!obrigacoes.Any())
					{
						WorkingUnit.RollbackTransaction();
						WorkingUnit.FinalizeWork();
						continue;
					}

					var obrigacoesDict = new ObrigacaoDAO().Lista().ToDictionary(o => o.Id);

					// Only active clients; entries whose client is not here get no notice.
					var clientesDict = new ClienteFornecedorRepository().ListaClientesAtivosProxy().ToDictionary(c => c.Id);

					// Notices sent in the last 90 days, grouped by user, for the duplicate checks
					// below.
					var notificacoesLookup = new NotificacaoDeObrigacaoRepository().ListaNotificacoesDeUsuarios(DateTime.Today.AddDays(-90), DateTime.Today).ToLookup(n => n.IdUsuario.Value);

					List<NotificacaoDeObrigacaoBO> notificacoes = new List<NotificacaoDeObrigacaoBO>();

					foreach (var usuario in usuarios)
					{
						// Users with no scheduled obligations get no e-mail.
						if (!obrigacoes.Contains(usuario.Id))
							continue;

						// Sorted so the notices are collected by date, then obligation, then
						// client name.
						var obrigacoesUsuario = obrigacoes[usuario.Id].OrderBy(o => o.DataAgendada).ThenBy(o => o.IdObrigacao).ThenBy(o => o.NomeDoCliente).ToList();

						// Holds this user's notices for their single e-mail, while notificacoes
						// gathers every user's notices for the final insert.
						var notificacoesEmail = new List<NotificacaoDeObrigacaoBO>();
						foreach (var obrigacaoAgendada in obrigacoesUsuario)
						{
							if (obrigacaoAgendada.IdObrigacao == null)
								continue;

							if (!obrigacoesDict.ContainsKey(obrigacaoAgendada.IdObrigacao.Value))
								continue;

							var obrigacao = obrigacoesDict[obrigacaoAgendada.IdObrigacao.Value];

							int numeroDoAviso = 0;

							// Overdue entries get notice 3 only if the obligation asks for it;
							// there is no check against notices already sent.
							if (obrigacaoAgendada.DiasFaltantes < 0)
								numeroDoAviso = obrigacao.AvisarUsuarioAposVencimento ? 3 : 0;
							else
							{
								// Same threshold rule as the client job: nearer second notice
								// first, zero disables it, and a matching notice already recorded
								// causes a skip.
								if (obrigacao.DiasSegundoAviso != 0 && obrigacaoAgendada.DiasFaltantes <= obrigacao.DiasSegundoAviso)
								{
									var notificacoesEnviadas = notificacoesLookup[obrigacaoAgendada.IdUsuario.Value];
									var notificacoesNestaData = notificacoesEnviadas.Where(n => n.IdObrigacao == obrigacaoAgendada.IdObrigacao && n.DataVencimento == obrigacaoAgendada.DataAgendada && n.NumeroDoAviso == 2);
									if (notificacoesNestaData.Any())
										continue;

									numeroDoAviso = 2;
								}
								else if (obrigacao.DiasPrimeiroAviso != 0 && obrigacaoAgendada.DiasFaltantes <= obrigacao.DiasPrimeiroAviso)
								{
									var notificacoesEnviadas = notificacoesLookup[obrigacaoAgendada.IdUsuario.Value];
									var notificacoesNestaData = notificacoesEnviadas.Where(n => n.IdObrigacao == obrigacaoAgendada.IdObrigacao && n.DataVencimento == obrigacaoAgendada.DataAgendada && n.NumeroDoAviso == 1);
									if (notificacoesNestaData.Any())
										continue;

									numeroDoAviso = 1;
								}
							}

							// The client must be active to appear in clientesDict.
							if (numeroDoAviso != 0 && clientesDict.ContainsKey(obrigacaoAgendada.IdCliente))
							{
								var cliente = clientesDict[obrigacaoAgendada.IdCliente];
								var notificacao = new NotificacaoDeObrigacaoFactory().Cria(obrigacaoAgendada, cliente, usuario, numeroDoAviso);
								notificacoesEmail.Add(notificacao);
								notificacoes.Add(notificacao);
							}
						}
						// Sent only when at least one notice was chosen; a failure is logged and
						// the notices are still recorded.
						if (notificacoesEmail.Any())
						{
							try
							{
								var email = new ParametrosParaEmailFactory().CriaEmailDeNotificacaoDeUsuario(conta, usuario, notificacoesEmail, assuntoEmail, textoEmail);
								new EmailSender().Envia(email, null);
							}
							catch (Exception ex)
							{
								new LogNotificacaoDAO().IncluiLog(string.Format("Falha ao enviar notificação: {0}", ex.Message));
							}
						}
					}

					// One insert of all users' notices, followed by the run log, then the commit.
					new NotificacaoDeObrigacaoRepository().Inclui(notificacoes);

					new LogNotificacaoDAO().IncluiLog("Notificação de usuários executada");

					baseAtual.Transaction.Commit();

					WorkingUnit.FinalizeWork();
				}
			}
			catch (Exception e)
			{
				// Rolls back the current database only; earlier ones remain committed.
				BusinessObjects.dataContext.WorkingUnit.RollbackTransaction();

				LoggerWriter.Write(string.Format("Notificação de obrigações falhou: {0}", e.Message));
			}
			finally
			{
				// Cleared even after a failure so the next tick can run.
				notificandoUsuarios = false;
			}
		}
	}
}
