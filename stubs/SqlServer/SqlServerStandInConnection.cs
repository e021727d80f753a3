// Stand-in of SQL Server for this project: a connection that reaches PostgreSQL through Npgsql and answers as a SQL Server 2008.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using Npgsql;

namespace SqlServerStandIn
{
    public sealed class SqlServerStandInConnection : DbConnection
    {
        /// <summary>the version sqlserver_standin_version() of sqlserver_standin.sql answers</summary>
        const int ScriptVersion = 2;
        static readonly object setupLock = new object();
        static readonly System.Collections.Generic.HashSet<string> setupDone = new System.Collections.Generic.HashSet<string>();

        internal readonly NpgsqlConnection Inner = new NpgsqlConnection();
        string connectionString = "";

        /// <summary>rows affected by the last INSERT, UPDATE or DELETE (@@ROWCOUNT)</summary>
        internal long LastRowCount { get; set; }
        /// <summary>the identity value of the last INSERT (SCOPE_IDENTITY(), @@IDENTITY)</summary>
        internal object LastIdentity { get; set; }
        internal SqlServerStandInTransaction CurrentTransaction;

        public SqlServerStandInConnection() { Inner.StateChange += (s, e) => OnStateChange(e); }
        public SqlServerStandInConnection(string connectionString) : this() { ConnectionString = connectionString; }

        public override string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value ?? ""; Inner.ConnectionString = ToNpgsql(connectionString); }
        }

        /// <summary>takes an Npgsql connection string as is, and the keys of a SQL Server one (Data Source, Initial Catalog, User ID)</summary>
        static string ToNpgsql(string cs)
        {
            var inb = new DbConnectionStringBuilder { ConnectionString = cs };
            var outb = new DbConnectionStringBuilder();
            foreach (string key in inb.Keys)
            {
                string v = Convert.ToString(inb[key]);
                switch (key.ToLowerInvariant())
                {
                    case "data source": case "server": case "addr": case "address": case "network address":
                        {
                            string host = v.Replace("tcp:", "");
                            int comma = host.IndexOf(',');
                            if (comma >= 0) { outb["Port"] = host.Substring(comma + 1).Trim(); host = host.Substring(0, comma); }
                            // Anything after a backslash, such as the instance in host\name, is
                            // dropped and only the host is kept, while SqlClient looks the named
                            // instance up on that host to find its port.
                            int slash = host.IndexOf('\\');
                            if (slash >= 0) host = host.Substring(0, slash);
                            if (host == "." || host.Equals("(local)", StringComparison.OrdinalIgnoreCase)) host = "127.0.0.1";
                            outb["Host"] = host; break;
                        }
                    // SQL Server's database names ignore case; PostgreSQL's are kept as created (lower case here)
                    case "initial catalog": case "database": outb["Database"] = v.ToLowerInvariant(); break;
                    case "user id": case "uid": outb["Username"] = v; break;
                    case "pwd": outb["Password"] = v; break;
                    // These keys are dropped with no effect, so Connect Timeout leaves
                    // ConnectionTimeout at Npgsql's own default, and Encrypt or Integrated
                    // Security change nothing; SqlClient honours each of them.
                    case "integrated security": case "trusted_connection": case "multipleactiveresultsets": case "persist security info":
                    case "connect timeout": case "encrypt": case "trustservercertificate": case "application name": case "asynchronous processing":
                    case "mars connection": case "connection lifetime": case "packet size": case "workstation id": case "user instance":
                        break;
                    default: outb[key] = v; break;
                }
            }
            return outb.ConnectionString;
        }

        public override string Database { get { return Inner.Database; } }
        /// <summary>
        /// DataSource gives only the host Npgsql connects to, with no port or instance, whereas
        /// SqlConnection.DataSource gives the Data Source value as set in the connection string.
        /// </summary>
        public override string DataSource { get { return Inner.Host; } }
        /// <summary>LINQ to SQL picks its SQL Server 2008 mode from this</summary>
        public override string ServerVersion { get { return "10.50.1600"; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override int ConnectionTimeout { get { return Inner.ConnectionTimeout; } }

        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }

        public override void Open()
        {
            Inner.Open();
            LastRowCount = 0;
            LastIdentity = null;
            Setup();
        }

        public override void Close()
        {
            CurrentTransaction = null;
            Inner.Close();
        }

        /// <summary>loads sqlserver_standin.sql (functions and operators mimicking T-SQL) once per database</summary>
        void Setup()
        {
            lock (setupLock)
            {
                if (setupDone.Contains(Inner.ConnectionString)) return;
                int version = 0;
                using (var cmd = Inner.CreateCommand())
                {
                    cmd.CommandText = "SELECT CASE WHEN to_regproc('public.sqlserver_standin_version') IS NULL THEN 0 ELSE 1 END";
                    if (Convert.ToInt32(cmd.ExecuteScalar()) == 1)
                    {
                        cmd.CommandText = "SELECT public.sqlserver_standin_version()";
                        version = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                }
                if (version < ScriptVersion)
                {
                    string script;
                    using (var s = typeof(SqlServerStandInConnection).Assembly.GetManifestResourceStream("SqlServerStandIn.sqlserver_standin.sql"))
                    using (var r = new StreamReader(s))
                        script = r.ReadToEnd();
                    using (var tx = Inner.BeginTransaction())
                    using (var cmd = Inner.CreateCommand())
                    {
                        cmd.Transaction = tx;
                        cmd.CommandText = "SELECT pg_advisory_xact_lock(7305214);\n" + script;
                        cmd.ExecuteNonQuery();
                        tx.Commit();
                    }
                }
                setupDone.Add(Inner.ConnectionString);
            }
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // Snapshot is run as PostgreSQL's REPEATABLE READ with no check on the database,
            // whereas SQL Server refuses a snapshot transaction in a database that does not allow
            // snapshot isolation.
            var il = isolationLevel == IsolationLevel.Unspecified || isolationLevel == IsolationLevel.Chaos ? IsolationLevel.ReadCommitted
                   : isolationLevel == IsolationLevel.Snapshot ? IsolationLevel.RepeatableRead : isolationLevel;
            CurrentTransaction = new SqlServerStandInTransaction(this, Inner.BeginTransaction(il), isolationLevel);
            return CurrentTransaction;
        }

        public override void EnlistTransaction(System.Transactions.Transaction transaction) { Inner.EnlistTransaction(transaction); }

        protected override DbCommand CreateDbCommand() { return new SqlServerStandInCommand { Connection = this }; }

        protected override DbProviderFactory DbProviderFactory { get { return SqlServerStandInFactory.Instance; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
