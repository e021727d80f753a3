// Stand-in of SQL Server for this project: a transaction of the stand-in connection.
using System.Data;
using System.Data.Common;
using Npgsql;

namespace SqlServerStandIn
{
    public sealed class SqlServerStandInTransaction : DbTransaction
    {
        readonly SqlServerStandInConnection connection;
        readonly IsolationLevel isolationLevel;
        internal readonly NpgsqlTransaction Inner;

        internal SqlServerStandInTransaction(SqlServerStandInConnection connection, NpgsqlTransaction inner, IsolationLevel isolationLevel)
        {
            this.connection = connection;
            Inner = inner;
            this.isolationLevel = isolationLevel;
        }

        protected override DbConnection DbConnection { get { return Inner.IsCompleted ? null : connection; } }
        public override IsolationLevel IsolationLevel { get { return isolationLevel; } }

        public override void Commit() { Inner.Commit(); Done(); }
        public override void Rollback() { Inner.Rollback(); Done(); }

        void Done() { if (connection.CurrentTransaction == this) connection.CurrentTransaction = null; }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { Inner.Dispose(); Done(); }
            base.Dispose(disposing);
        }
    }
}
