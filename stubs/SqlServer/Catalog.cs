// Stand-in of SQL Server for this project: the names of the PostgreSQL database, looked up without regard to case as SQL Server does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Npgsql;

namespace SqlServerStandIn
{
    internal sealed class Catalog
    {
        static readonly ConcurrentDictionary<string, Catalog> byConnection = new ConcurrentDictionary<string, Catalog>();

        readonly HashSet<string> exact = new HashSet<string>(StringComparer.Ordinal);
        readonly Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> tables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> identities = new Dictionary<string, string>(StringComparer.Ordinal);
        readonly Dictionary<string, List<string>> columns = new Dictionary<string, List<string>>(StringComparer.Ordinal);

        internal static Catalog For(NpgsqlConnection open)
        {
            Catalog c;
            // Names are cached per connection string and kept until Forget is called, so a table
            // or column created elsewhere after the first load stays unknown to Resolve until
            // then; SQL Server resolves names against the schema as it stands when each statement
            // runs.
            if (byConnection.TryGetValue(open.ConnectionString, out c)) return c;
            c = Load(open);
            // an empty database is looked at again next time: its schema may come later
            if (c.tables.Count > 0) byConnection[open.ConnectionString] = c;
            return c;
        }

        internal static void Forget(NpgsqlConnection open) { Catalog c; byConnection.TryRemove(open.ConnectionString, out c); }

        static Catalog Load(NpgsqlConnection open)
        {
            var c = new Catalog();
            using (var cmd = open.CreateCommand())
            {
                cmd.CommandText = @"SELECT c.relname, a.attname,
       (a.attidentity <> '' OR COALESCE(pg_get_expr(d.adbin, d.adrelid) LIKE 'nextval(%', false)) AS ident
  FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
  LEFT JOIN pg_attribute a ON a.attrelid = c.oid AND a.attnum > 0 AND NOT a.attisdropped
  LEFT JOIN pg_attrdef d ON d.adrelid = c.oid AND d.adnum = a.attnum
 WHERE n.nspname = 'public' AND c.relkind IN ('r','v','m','p','f')";
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        string t = r.GetString(0);
                        c.Add(t);
                        if (!c.tables.ContainsKey(t)) c.tables[t] = t;
                        if (r.IsDBNull(1)) continue;
                        string col = r.GetString(1);
                        c.Add(col);
                        List<string> cols;
                        if (!c.columns.TryGetValue(t, out cols)) c.columns[t] = cols = new List<string>();
                        cols.Add(col);
                        if (r.GetBoolean(2) && !c.identities.ContainsKey(t)) c.identities[t] = col;
                    }
                }
            }
            return c;
        }

        void Add(string name)
        {
            exact.Add(name);
            if (!names.ContainsKey(name)) names[name] = name;
        }

        /// <summary>the database's spelling of a table or column name, or null when none is known</summary>
        internal string Resolve(string name)
        {
            if (name == null) return null;
            if (exact.Contains(name)) return name;
            string actual;
            return names.TryGetValue(name, out actual) ? actual : null;
        }

        /// <summary>as Resolve, but the tables the statement names come first: their own names and columns</summary>
        internal string Resolve(string name, ICollection<string> scope)
        {
            if (name == null) return null;
            if (scope != null && scope.Count > 0)
            {
                string ci = null;
                foreach (var t in scope)
                {
                    if (t == name) return t;
                    if (ci == null && string.Equals(t, name, StringComparison.OrdinalIgnoreCase)) ci = t;
                    List<string> cols;
                    if (!columns.TryGetValue(t, out cols)) continue;
                    foreach (var col in cols)
                    {
                        if (col == name) return col;
                        if (ci == null && string.Equals(col, name, StringComparison.OrdinalIgnoreCase)) ci = col;
                    }
                }
                if (ci != null) return ci;
            }
            return Resolve(name);
        }

        internal bool Knows(string name) { return Resolve(name) != null; }

        internal string ResolveTable(string name)
        {
            string actual;
            if (name == null) return null;
            if (tables.ContainsKey(name) && exact.Contains(name)) return name;
            return tables.TryGetValue(name, out actual) ? actual : null;
        }

        internal string IdentityColumn(string table)
        {
            string col;
            return table != null && identities.TryGetValue(table, out col) ? col : null;
        }
    }
}
