using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using BusinessObjects.service;
using Domain.dto;

namespace BusinessObjects.dataContext
{
    /// <summary>
    /// The unit of work of one call: Init opens a data context on the database of the session,
    /// the repositories and DAOs take it from GetDb, and FinalizeWork closes it. Each thread has
    /// its own context, so calls served at the same time never share one.
    /// </summary>
    public static class WorkingUnit
    {
        /// <summary>
        /// Name of the connection setting in the configuration of the start. Its provider name is
        /// resolved with DbProviderFactories and its Database part is replaced by the database of
        /// the session.
        /// </summary>
        private const string NomeDaConexao = "SelleZa";

        [ThreadStatic]
        private static AppDataContext db;

        public static void Init(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            Session session = SessionController.GetSession(sessionId);

            db = new AppDataContext(criaConexao(session.NomeDoBancoDeDados));
            db.IdUsuario = session.Usuario.Id;
        }

        /// <summary>
        /// For work done with no user behind it (login, scheduled tasks): the context is opened on
        /// the named database and IdUsuario stays 0.
        /// </summary>
        public static void InitWithoutSession(string databaseName)
        {
            db = new AppDataContext(criaConexao(databaseName));
        }

        /// <summary>
        /// The context of the current call, or null when none was opened on this thread.
        /// </summary>
        public static AppDataContext GetDb()
        {
            return db;
        }

        /// <summary>
        /// Opens the connection when it is closed and starts a transaction that every later query
        /// and SubmitChanges of the context joins, until it is committed or rolled back.
        /// </summary>
        public static void StartTransaction()
        {
            if (db.Connection.State != ConnectionState.Open)
            {
                db.Connection.Open();
            }
            db.Transaction = db.Connection.BeginTransaction();
        }

        public static void CommitTransaction()
        {
            if (db == null || db.Transaction == null)
            {
                return;
            }
            DbTransaction transacao = db.Transaction;
            transacao.Commit();
            db.Transaction = null;
            transacao.Dispose();
        }

        /// <summary>
        /// Does nothing when no transaction is open, so a catch block may call it whatever step
        /// failed.
        /// </summary>
        public static void RollbackTransaction()
        {
            if (db == null || db.Transaction == null)
            {
                return;
            }
            DbTransaction transacao = db.Transaction;
            try
            {
                transacao.Rollback();
            }
            finally
            {
                db.Transaction = null;
                transacao.Dispose();
            }
        }

        /// <summary>
        /// Ends the unit of work: a transaction still open is discarded, the connection is closed
        /// and the thread is left with no context. The context itself stays usable, so a deferred
        /// query a service returns still runs (reopening the connection) when the reply is written.
        /// </summary>
        public static void FinalizeWork()
        {
            if (db == null)
            {
                return;
            }
            AppDataContext contexto = db;
            db = null;
            if (contexto.Transaction != null)
            {
                contexto.Transaction.Dispose();
                contexto.Transaction = null;
            }
            contexto.Connection.Close();
        }

        private static DbConnection criaConexao(string nomeDoBancoDeDados)
        {
            ConnectionStringSettings configuracao = ConfigurationManager.ConnectionStrings[NomeDaConexao];
            if (configuracao == null)
            {
                throw new Exception(String.Format("Conexão {0} não configurada!", NomeDaConexao));
            }

            DbProviderFactory fabrica = DbProviderFactories.GetFactory(configuracao.ProviderName);

            DbConnectionStringBuilder construtor = fabrica.CreateConnectionStringBuilder() ?? new DbConnectionStringBuilder();
            construtor.ConnectionString = configuracao.ConnectionString;
            construtor["Database"] = nomeDoBancoDeDados;

            DbConnection conexao = fabrica.CreateConnection();
            conexao.ConnectionString = construtor.ConnectionString;
            return conexao;
        }
    }
}
