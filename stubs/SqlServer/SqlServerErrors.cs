// Stand-in of SQL Server for this project: PostgreSQL errors become the SqlException (with SQL Server's error number) that the project catches.
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using Npgsql;

namespace SqlServerStandIn
{
    internal static class SqlServerErrors
    {
        /// <summary>SQLSTATE => SQL Server error number</summary>
        static int Number(string sqlState)
        {
            switch (sqlState)
            {
                case "23503": case "23514": return 547;     // foreign key / check constraint conflict
                case "23505": return 2627;                  // unique constraint or primary key
                case "23502": return 515;                   // NULL into a NOT NULL column
                case "22001": return 8152;                  // string or binary data would be truncated
                case "22003": return 8115;                  // arithmetic overflow
                case "22012": return 8134;                  // divide by zero
                case "40P01": return 1205;                  // deadlock victim
                case "57014": return -2;                    // timeout
                case "42P01": return 208;                   // invalid object name
                case "42703": return 207;                   // invalid column name
                case "42883": return 195;                   // not a recognized function
                case "42601": return 102;                   // incorrect syntax
                default: return 50000;
            }
        }

        internal static Exception Translate(PostgresException e, string serverVersion, NpgsqlConnection connection)
        {
            // a table or column not known: the schema may have changed since the names were read
            if ((e.SqlState == "42P01" || e.SqlState == "42703") && connection != null) Catalog.Forget(connection);
            try
            {
                var error = (SqlError)typeof(SqlError).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .Where(c => c.GetParameters().Length == 8).First()
                    .Invoke(new object[] { Number(e.SqlState), (byte)1, (byte)16, "127.0.0.1", e.SqlState + ": " + e.MessageText + (e.Detail != null ? " (" + e.Detail + ")" : ""), "", 1, null });
                var errors = (SqlErrorCollection)Activator.CreateInstance(typeof(SqlErrorCollection), true);
                typeof(SqlErrorCollection).GetMethod("Add", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(errors, new object[] { error });
                var create = typeof(SqlException).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                    .Where(m => m.Name == "CreateException")
                    .Select(m => new { m, p = m.GetParameters() })
                    .FirstOrDefault(x => x.p.Length == 4 && x.p[2].ParameterType == typeof(Guid));
                if (create != null)
                    return (Exception)create.m.Invoke(null, new object[] { errors, serverVersion, Guid.Empty, e });
                return (Exception)typeof(SqlException).GetMethod("CreateException", BindingFlags.Static | BindingFlags.NonPublic, null,
                    new[] { typeof(SqlErrorCollection), typeof(string) }, null).Invoke(null, new object[] { errors, serverVersion });
            }
            catch (Exception)
            {
                return e;
            }
        }
    }
}
