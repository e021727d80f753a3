// Stand-in of SQL Server for this project: the provider factory, registered in App.config under <system.data><DbProviderFactories>.
using System.Data.Common;

namespace SqlServerStandIn
{
    public sealed class SqlServerStandInFactory : DbProviderFactory
    {
        public static readonly SqlServerStandInFactory Instance = new SqlServerStandInFactory();

        public override DbConnection CreateConnection() { return new SqlServerStandInConnection(); }
        public override DbCommand CreateCommand() { return new SqlServerStandInCommand(); }
        public override DbParameter CreateParameter() { return new SqlServerStandInParameter(); }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new DbConnectionStringBuilder(); }
    }
}
