// Stand-in of SQL Server for this project: a command whose T-SQL is rewritten into PostgreSQL statements and run one by one through Npgsql.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Npgsql;

namespace SqlServerStandIn
{
    public sealed class SqlServerStandInCommand : DbCommand
    {
        readonly SqlServerStandInParameterCollection parameters = new SqlServerStandInParameterCollection();
        SqlServerStandInConnection connection;
        SqlServerStandInTransaction transaction;

        /// <summary>writes every rewritten statement to the standard error when SQLSERVER_STANDIN_TRACE is set</summary>
        static readonly bool trace = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_TRACE"));

        public SqlServerStandInCommand() { }
        public SqlServerStandInCommand(string commandText, SqlServerStandInConnection connection) { CommandText = commandText; Connection = connection; }

        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                if (value != null && !(value is SqlServerStandInConnection)) throw new InvalidCastException("The stand-in of SQL Server takes only its own connection.");
                connection = (SqlServerStandInConnection)value;
            }
        }

        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set { transaction = (SqlServerStandInTransaction)value; }
        }

        /// <summary>
        /// Cancel does nothing here, so a statement already sent keeps running until it ends or its
        /// timeout passes; SqlCommand.Cancel asks the server to stop the running command.
        /// </summary>
        public override void Cancel() { }
        /// <summary>
        /// Prepare does nothing here, and each run sends the rewritten text anew;
        /// SqlCommand.Prepare creates a prepared form of the statement on the server.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new SqlServerStandInParameter(); }

        public override int ExecuteNonQuery()
        {
            var list = Statements();
            bool guarded = Guard();
            try
            {
                int total = -1;
                foreach (var st in list)
                {
                    using (var cmd = Build(st))
                    {
                        int n = Run(st, cmd);
                        if (n >= 0 && !st.IsSelect) total = (total < 0 ? 0 : total) + n;
                    }
                }
                if (guarded) Release();
                return total;
            }
            catch (PostgresException e)
            {
                if (guarded) Undo();
                throw SqlServerErrors.Translate(e, connection.ServerVersion, connection.Inner);
            }
        }

        public override object ExecuteScalar()
        {
            using (var r = ExecuteDbDataReader(CommandBehavior.Default))
                return r.Read() && r.FieldCount > 0 ? r.GetValue(0) : null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var list = Statements();
            bool guarded = Guard();
            try
            {
                int affected = -1;
                // Every statement of the batch but the last runs here, and the rows of any SELECT
                // among them are only counted for @@ROWCOUNT and then dropped, so the reader gives
                // at most the last statement's rows; a SqlDataReader over a T-SQL batch gives each
                // result set in turn through NextResult.
                for (int i = 0; i < list.Count - 1; i++)
                {
                    using (var cmd = Build(list[i]))
                    {
                        int n = Run(list[i], cmd);
                        if (n >= 0 && !list[i].IsSelect) affected = (affected < 0 ? 0 : affected) + n;
                    }
                }
                if (list.Count == 0)
                {
                    if (guarded) Release();
                    return new SqlServerStandInDataReader(null, null, connection, behavior, affected, null);
                }
                var last = list[list.Count - 1];
                var lastCmd = Build(last);
                if (last.InsertTable != null || last.ResetsCatalog || (!last.IsSelect && !last.HasReturning))
                {
                    // no rows to hand back: run it and give an empty reader
                    using (lastCmd)
                    {
                        int n = Run(last, lastCmd);
                        if (n >= 0) affected = (affected < 0 ? 0 : affected) + n;
                    }
                    if (guarded) Release();
                    return new SqlServerStandInDataReader(null, null, connection, behavior, affected, null);
                }
                var inner = lastCmd.ExecuteReader(behavior & ~CommandBehavior.CloseConnection);
                return new SqlServerStandInDataReader(inner, lastCmd, connection, behavior, affected, guarded ? (Action<bool>)(ok => { if (ok) Release(); else Undo(); }) : null);
            }
            catch (PostgresException e)
            {
                if (guarded) Undo();
                throw SqlServerErrors.Translate(e, connection.ServerVersion, connection.Inner);
            }
        }

        const string Savepoint = "sqlserver_standin_batch";

        /// <summary>
        /// Inside a transaction a failing batch must leave the transaction usable, as SQL Server does
        /// (PostgreSQL would abort it): the batch runs under a savepoint.
        /// </summary>
        bool Guard()
        {
            if ((transaction ?? connection.CurrentTransaction) == null) return false;
            Plain("SAVEPOINT " + Savepoint);
            return true;
        }

        void Release() { Plain("RELEASE SAVEPOINT " + Savepoint); }

        void Undo()
        {
            try { Plain("ROLLBACK TO SAVEPOINT " + Savepoint + "; RELEASE SAVEPOINT " + Savepoint); }
            catch (Exception) { }
        }

        void Plain(string sql)
        {
            using (var cmd = connection.Inner.CreateCommand())
            {
                cmd.CommandText = sql;
                var tx = transaction ?? connection.CurrentTransaction;
                if (tx != null) cmd.Transaction = tx.Inner;
                cmd.ExecuteNonQuery();
            }
        }

        List<PgStatement> Statements()
        {
            if (connection == null) throw new InvalidOperationException("The command has no connection.");
            if (connection.State != ConnectionState.Open) throw new InvalidOperationException("The connection is not open.");
            // Stored procedure commands are refused with NotSupportedException here, while
            // SqlCommand with CommandType.StoredProcedure calls the procedure named by
            // CommandText.
            if (CommandType == CommandType.StoredProcedure)
                throw new NotSupportedException("The stand-in of SQL Server runs no stored procedures: " + CommandText);
            var list = new TSqlRewriter(Catalog.For(connection.Inner)).Rewrite(CommandText);
            if (trace) foreach (var st in list) Console.Error.WriteLine("[sqlserver-standin] " + st.Sql.Replace(TSqlRewriter.RowCountMarker, "@@ROWCOUNT").Replace(TSqlRewriter.IdentityMarker, "@@IDENTITY"));
            return list;
        }

        NpgsqlCommand Build(PgStatement st)
        {
            string sql = st.Sql;
            if (sql.IndexOf(TSqlRewriter.RowCountMarker, StringComparison.Ordinal) >= 0)
                sql = sql.Replace(TSqlRewriter.RowCountMarker, connection.LastRowCount.ToString(CultureInfo.InvariantCulture));
            if (sql.IndexOf(TSqlRewriter.IdentityMarker, StringComparison.Ordinal) >= 0)
                sql = sql.Replace(TSqlRewriter.IdentityMarker, connection.LastIdentity == null ? "CAST(NULL AS numeric)"
                    : "CAST(" + Convert.ToString(connection.LastIdentity, CultureInfo.InvariantCulture) + " AS numeric)");
            string identity = null;
            // The identity value is taken only through the RETURNING added here, so an INSERT
            // whose rewritten form already has its own RETURNING leaves LastIdentity unchanged;
            // SQL Server sets SCOPE_IDENTITY() and @@IDENTITY after an identity insert whether or
            // not it has an OUTPUT clause.
            if (st.InsertTable != null && !st.HasReturning)
            {
                identity = Catalog.For(connection.Inner).IdentityColumn(st.InsertTable);
                if (identity != null) sql += " RETURNING " + TSqlRewriter.Quote(identity);
            }
            var cmd = connection.Inner.CreateCommand();
            cmd.CommandText = sql;
            cmd.CommandTimeout = CommandTimeout;
            var tx = transaction ?? connection.CurrentTransaction;
            if (tx != null) cmd.Transaction = tx.Inner;
            foreach (var name in st.ParameterNames)
            {
                int i = parameters.IndexOf(name);
                if (i >= 0) cmd.Parameters.Add(((SqlServerStandInParameter)parameters[i]).ToNpgsql());
            }
            return cmd;
        }

        /// <summary>runs a statement that hands back no rows to the caller; keeps @@ROWCOUNT and the identity value</summary>
        int Run(PgStatement st, NpgsqlCommand cmd)
        {
            int n;
            if (st.InsertTable != null && cmd.CommandText.IndexOf(" RETURNING ", StringComparison.OrdinalIgnoreCase) >= 0 && !st.HasReturning)
            {
                n = 0;
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) { n++; connection.LastIdentity = r.IsDBNull(0) ? null : r.GetValue(0); }
            }
            else if (st.IsSelect)
            {
                n = 0;
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) n++;
            }
            else n = cmd.ExecuteNonQuery();
            if (st.ResetsCatalog) Catalog.Forget(connection.Inner);
            var c = connection;
            c.LastRowCount = n < 0 ? 0 : n;
            return n;
        }
    }
}
