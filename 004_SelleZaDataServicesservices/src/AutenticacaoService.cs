/*
 * Authenticates users against a named database, hands out shared sessions and ends them, recording
 * each login, logoff or denied access through TransacaoRealizadaService. Each operation opens a
 * WorkingUnit, starts a transaction, commits at the end, and finalizes the unit in a finally
 * block. Sessions are shared by count through NumeroDeLogins: Autentica raises it, and
 * EncerraSessao lowers it and removes the session at zero. The client-application variants instead
 * force a new session on login and remove it outright on logoff.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Domain.entity;
using Domain.dto;
using Domain.bo;
using BusinessObjects.manager;
using System.Data.Linq;
using BusinessObjects.service;
using BusinessObjects.dataContext;
using BusinessObjects.repository;

namespace SelleZaDataServices.services
{
  public class AutenticacaoService : IAutenticacaoService
  {
    public String ConsultaVersaoDoServico()
    {
      // Returns the version of the assembly running this code, as text.
      System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
      String version = executingAssembly.GetName().Version.ToString();
      version = version.Trim();

      return version;
    }

    public Session Autentica(CredenciaisDeUsuario credenciais, Boolean forcarNovaSessao)
    {
      try
      {
        // The unit of work opens without a session because none exists before login, and
        // LicencaController validation runs before any user lookup.
        WorkingUnit.InitWithoutSession(credenciais.NomeDoBancoDeDados);
        WorkingUnit.StartTransaction();

        new LicencaController().Valida();

        var usuario = new UsuarioManager().Consulta(credenciais.NomeDoUsuario, credenciais.SenhaDoUsuario);

        // An Id of 0 counts as no user found; each denial is logged before throwing so the catch
        // block can keep that record.
        if (usuario == null || usuario.Id == 0)
        {
          new TransacaoRealizadaService().Salva(credenciais, "LOGIN", "LOGIN", "Acesso negado. Nome e/ou senha incorretos!");

          throw new Exception("Acesso negado!");
        }
        else if (!usuario.Ativo)
        {
          new TransacaoRealizadaService().Salva(credenciais, "LOGIN", "LOGIN,", "Acesso negado. Usuário inativo!");

          throw new Exception("Acesso negado!");
        }

        // An existing session for this database and user is reused unless forcarNovaSessao is set,
        // in which case it is removed and rebuilt.
        var sessao = SessionController.GetSession(credenciais.NomeDoBancoDeDados, usuario.Id);

        if (sessao == null)
        {
          sessao = SessionController.CreateSession(credenciais.NomeDoBancoDeDados, usuario, credenciais);
        }
        else if (forcarNovaSessao)
        {
          SessionController.RemoveSession(sessao);
          sessao = SessionController.CreateSession(credenciais.NomeDoBancoDeDados, usuario, credenciais);
        }

        // Each successful call adds one and EncerraSessao subtracts one, so a reused session stays
        // alive until every login sharing it has logged off.
        sessao.NumeroDeLogins += 1;

        new TransacaoRealizadaService().Salva(sessao.SessionId, "LOGIN", "LOGIN");

        WorkingUnit.CommitTransaction();

        return sessao;
      }
      catch (Exception)
      {
        // On failure an open transaction is committed rather than rolled back, so the
        // denied-access record written above is kept; the exception is then rethrown.
        AppDataContext db = WorkingUnit.GetDb();

        if (db != null && db.Transaction != null)
        {
          WorkingUnit.CommitTransaction();
        }

        throw;
      }
      finally
      {
        if (WorkingUnit.GetDb() != null)
        {
          WorkingUnit.FinalizeWork();
        }
      }
    }

    public String AutenticaAplicacaoCliente(CredenciaisDeUsuario credenciais)
    {
      try
      {
        // Before Autentica, the user name is upper-cased and the password trimmed, lower-cased and
        // passed through asMD5, so the lookup compares against that form. Passing true discards
        // any session the user already has.
        credenciais.Valida();
        credenciais.NomeDoUsuario = credenciais.NomeDoUsuario.ToUpper();
        credenciais.SenhaDoUsuario = CryptografyProvider.asMD5(credenciais.SenhaDoUsuario.Trim().ToLower());

        var sessao = Autentica(credenciais, true);

        return sessao.SessionId;
      }
      catch (Exception)
      {
        throw;
      }
    }

    public void EncerraSessao(String sessionId, List<PreferenciaDeUsuarioBO> preferenciasDoUsuario)
    {
      // This runs outside the try, so an exception here skips both the rollback and FinalizeWork.
      SessionController.ValidateSession(sessionId);

      try
      {
        WorkingUnit.Init(sessionId);
        WorkingUnit.StartTransaction();

        Int32 idDoUsuario = SessionController.GetSession(sessionId).Usuario.Id;

        // Preferences are saved under the session's user before the login count is lowered.
        new PreferenciaDeUsuarioRepository().SalvaPreferencias(preferenciasDoUsuario, idDoUsuario);

        var sessao = SessionController.GetSession(sessionId);

        if (sessao != null)
        {
          sessao.NumeroDeLogins -= 1;

          new TransacaoRealizadaService().Salva(sessao.SessionId, "LOGIN", "LOGOFF");

          if (sessao.NumeroDeLogins <= 0)
          {
            SessionController.RemoveSession(sessao);
          }
        }

        WorkingUnit.CommitTransaction();
      }
      catch (Exception)
      {
        WorkingUnit.RollbackTransaction();

        throw;
      }
      finally
      {
        WorkingUnit.FinalizeWork();
      }
    }

    public void EncerraSessaoDeAplicacaoCliente(String sessionId)
    {
      try
      {
        // Null, empty or whitespace-only ids are rejected here; because the unit may not be open
        // yet, rollback and FinalizeWork run only when GetDb returns one.
        if (sessionId == null || sessionId.Trim().Length == 0)
        {
          throw new Exception("Chave de sessão inválida");
        }

        SessionController.ValidateSession(sessionId);

        WorkingUnit.Init(sessionId);
        WorkingUnit.StartTransaction();

        var sessao = SessionController.GetSession(sessionId);

        if (sessao != null)
        {
          new TransacaoRealizadaService().Salva(sessao.SessionId, "LOGIN", "LOGOFF");
              
          // The session is removed at once, whatever its login count.
          SessionController.RemoveSession(sessao);
        }

        WorkingUnit.CommitTransaction();
      }
      catch (Exception)
      {
        if (WorkingUnit.GetDb() != null)
        {
          WorkingUnit.RollbackTransaction();
        }

        throw;
      }
      finally
      {
        if (WorkingUnit.GetDb() != null)
        {
          WorkingUnit.FinalizeWork();
        }
      }
    }
  }
}
