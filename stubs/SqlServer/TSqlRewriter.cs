// Stand-in of SQL Server for this project: rewrites the T-SQL that LINQ to SQL and the project send into PostgreSQL statements.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>One PostgreSQL statement cut from a T-SQL batch.</summary>
    internal sealed class PgStatement
    {
        public string Sql;
        public List<string> ParameterNames = new List<string>();
        /// <summary>the table of an INSERT (actual name), to fetch its identity value</summary>
        public string InsertTable;
        public bool HasReturning;
        public bool IsSelect;
        public bool ResetsCatalog;
        public override string ToString() { return Sql; }
    }

    internal sealed class TSqlRewriter
    {
        internal const string RowCountMarker = "\u0001ROWCOUNT\u0001";
        internal const string IdentityMarker = "\u0001IDENTITY\u0001";

        static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT","FROM","WHERE","AND","OR","NOT","NULL","IS","IN","AS","ON","JOIN","LEFT","RIGHT","INNER","OUTER","CROSS","FULL",
            "APPLY","ORDER","BY","GROUP","HAVING","UNION","ALL","DISTINCT","TOP","CASE","WHEN","THEN","ELSE","END","EXISTS","BETWEEN",
            "LIKE","ILIKE","ESCAPE","INSERT","INTO","VALUES","UPDATE","SET","DELETE","ASC","DESC","OVER","PARTITION","WITH","CAST","CONVERT",
            "EXCEPT","INTERSECT","ANY","SOME","TRUE","FALSE","DEFAULT","RETURNING","LATERAL","LIMIT","OFFSET","USING","TABLE","ALTER",
            "NOCHECK","CHECK","CONSTRAINT","CONSTRAINTS","IDENTITY_INSERT","DECLARE","BEGIN","COMMIT","ROLLBACK","TRANSACTION","TRAN",
            "COLLATE","PERCENT","TIES","ROWS","ROW","FETCH","NEXT","ONLY","FIRST","PRIMARY","KEY","REFERENCES","FOREIGN","INDEX","CREATE","DROP",
            "VIEW","TRIGGER","FUNCTION","PROCEDURE","EXEC","EXECUTE","IF","WHILE","RETURN","OUTPUT","INSERTED","DELETED","MERGE","MATCHED","TRUNCATE"
        };

        static readonly HashSet<string> SplitKeywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT","INSERT","UPDATE","DELETE","DECLARE","EXEC","EXECUTE","ALTER","IF","MERGE","TRUNCATE","CREATE","DROP","SET"
        };

        static readonly Dictionary<string, string> DateUnits = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
            {"year","year"},{"yy","year"},{"yyyy","year"},{"quarter","quarter"},{"qq","quarter"},{"q","quarter"},
            {"month","month"},{"mm","month"},{"m","month"},{"dayofyear","dayofyear"},{"dy","dayofyear"},{"y","dayofyear"},
            {"day","day"},{"dd","day"},{"d","day"},{"week","week"},{"wk","week"},{"ww","week"},{"weekday","weekday"},{"dw","weekday"},{"w","weekday"},
            {"hour","hour"},{"hh","hour"},{"minute","minute"},{"mi","minute"},{"n","minute"},{"second","second"},{"ss","second"},{"s","second"},
            {"millisecond","millisecond"},{"ms","millisecond"},{"microsecond","microsecond"},{"mcs","microsecond"},{"nanosecond","nanosecond"},{"ns","nanosecond"}
        };

        static readonly Dictionary<string, string> DateStyles = new Dictionary<string, string> {
            {"103","DD/MM/YYYY"},{"3","DD/MM/YY"},{"104","DD.MM.YYYY"},{"105","DD-MM-YYYY"},{"101","MM/DD/YYYY"},{"112","YYYYMMDD"},
            {"23","YYYY-MM-DD"},{"120","YYYY-MM-DD HH24:MI:SS"},{"121","YYYY-MM-DD HH24:MI:SS.MS"},{"126","YYYY-MM-DD\"T\"HH24:MI:SS.MS"},
            {"108","HH24:MI:SS"},{"8","HH24:MI:SS"},{"102","YYYY.MM.DD"},{"111","YYYY/MM/DD"}
        };

        readonly Catalog catalog;
        List<Token> toks;
        int[] match;
        PgStatement current;
        /// <summary>the tables the statement names (actual spelling)</summary>
        List<string> scope = new List<string>();

        public TSqlRewriter(Catalog catalog) { this.catalog = catalog; }

        public List<PgStatement> Rewrite(string tsql)
        {
            var result = new List<PgStatement>();
            foreach (var stmt in Split(TSqlTokenizer.Tokenize(tsql ?? "")))
            {
                var st = RewriteStatement(stmt);
                if (st != null) result.Add(st);
            }
            return result;
        }

        // ---------------------------------------------------------------- statements

        static List<List<Token>> Split(List<Token> all)
        {
            var result = new List<List<Token>>();
            var cur = new List<Token>();
            int depth = 0;
            Action flush = () => { if (cur.Any(t => !t.IsSpace)) result.Add(cur); cur = new List<Token>(); };
            for (int i = 0; i < all.Count; i++)
            {
                var t = all[i];
                if (t.Kind == TokenKind.LParen) depth++;
                else if (t.Kind == TokenKind.RParen) depth--;
                if (depth == 0 && t.Kind == TokenKind.Semicolon) { flush(); continue; }
                // A keyword opens a new statement here only when it follows a line break. SQL
                // Server also separates statements written on one line without semicolons, such as
                // SELECT 1 SELECT 2, which stay a single statement here.
                if (depth == 0 && t.Kind == TokenKind.Word && SplitKeywords.Contains(t.Text) && i > 0 && all[i - 1].Kind == TokenKind.Space && all[i - 1].Text.Contains("\n") && StartsNew(cur, t))
                    flush();
                cur.Add(t);
            }
            flush();
            return result;
        }

        static bool StartsNew(List<Token> cur, Token kw)
        {
            var sig = cur.Where(t => !t.IsSpace).ToList();
            if (sig.Count == 0) return false;
            var last = sig[sig.Count - 1];
            if (last.Kind == TokenKind.LParen || last.IsWord("UNION") || last.IsWord("ALL") || last.IsWord("EXCEPT") || last.IsWord("INTERSECT") || last.IsWord("AS") || last.IsWord("THEN") || last.IsWord("ELSE"))
                return false;
            var first = sig[0];
            if (kw.IsWord("SET") && (first.IsWord("UPDATE") || first.IsWord("MERGE"))) return false;
            if (kw.IsWord("SELECT") && first.IsWord("INSERT") && !Depth0(cur).Any(t => t.IsWord("VALUES") || t.IsWord("SELECT"))) return false;
            if (kw.IsWord("SELECT") && first.IsWord("WITH") && !Depth0(cur).Any(t => t.IsWord("SELECT"))) return false;
            return true;
        }

        static IEnumerable<Token> Depth0(List<Token> list)
        {
            int d = 0;
            foreach (var t in list)
            {
                if (t.Kind == TokenKind.LParen) d++;
                else if (t.Kind == TokenKind.RParen) d--;
                else if (d == 0) yield return t;
            }
        }

        PgStatement RewriteStatement(List<Token> stmt)
        {
            while (stmt.Count > 0 && stmt[0].IsSpace) stmt.RemoveAt(0);
            while (stmt.Count > 0 && stmt[stmt.Count - 1].IsSpace) stmt.RemoveAt(stmt.Count - 1);
            var sig = stmt.Where(t => !t.IsSpace).ToList();
            if (sig.Count == 0) return null;
            current = new PgStatement();

            // SET IDENTITY_INSERT t ON|OFF; other SET options of the session are dropped
            if (sig[0].IsWord("SET") && sig.Count >= 2 && sig[1].Kind == TokenKind.Word && !sig[1].Text.StartsWith("@"))
            {
                // Only IDENTITY_INSERT ... OFF yields a statement: it moves the identity sequence
                // past the column's current maximum, so MAX 41 makes the next value 42 and an
                // empty table makes it 1. ON is dropped, and so is SET NOCOUNT or any other
                // session option, where SQL Server would apply them.
                if (sig[1].IsWord("IDENTITY_INSERT") && sig[sig.Count - 1].IsWord("OFF"))
                {
                    string table = catalog.ResolveTable(NameOf(sig, 2));
                    string id = table == null ? null : catalog.IdentityColumn(table);
                    if (id == null) return null;
                    current.Sql = "SELECT setval(pg_get_serial_sequence(" + Lit(Quote(table)) + ", " + Lit(id) + "), COALESCE((SELECT MAX(" + Quote(id) + ") FROM " + Quote(table) + "), 0) + 1, false)";
                    current.IsSelect = true;
                    return current;
                }
                return null;
            }
            // ALTER TABLE t NOCHECK CONSTRAINT ALL / ALTER TABLE t WITH CHECK CHECK CONSTRAINT ALL
            if (sig[0].IsWord("ALTER") && sig.Any(t => t.IsWord("CONSTRAINT")) && (sig.Any(t => t.IsWord("NOCHECK")) || sig.Any(t => t.IsWord("CHECK"))))
            {
                // NOCHECK becomes SET CONSTRAINTS ALL DEFERRED. That ignores the named table and
                // only postpones the deferrable constraints of the open transaction until commit,
                // whereas SQL Server switches off checking of that table's constraints. The CHECK
                // form makes them immediate again.
                current.Sql = sig.Any(t => t.IsWord("NOCHECK")) ? "SET CONSTRAINTS ALL DEFERRED" : "SET CONSTRAINTS ALL IMMEDIATE";
                return current;
            }
            if (sig[0].IsWord("DELETE")) stmt = RewriteDelete(stmt);
            if (sig[0].IsWord("CREATE") || sig[0].IsWord("ALTER") || sig[0].IsWord("DROP")) current.ResetsCatalog = true;

            toks = stmt;
            match = Matches(toks);
            scope = new List<string>();
            for (int k = 0; k < toks.Count; k++)
            {
                if (toks[k].Kind != TokenKind.Word && toks[k].Kind != TokenKind.Quoted) continue;
                string tb = catalog.ResolveTable(toks[k].Text);
                if (tb != null && !scope.Contains(tb)) scope.Add(tb);
            }
            var sb = new StringBuilder();
            Emit(sb, 0, toks.Count);
            current.Sql = sb.ToString();
            current.IsSelect = sig[0].IsWord("SELECT") || sig[0].IsWord("WITH") || sig[0].Kind == TokenKind.LParen;
            current.HasReturning = sig.Any(t => t.IsWord("RETURNING"));
            if (sig[0].IsWord("INSERT"))
            {
                int k = 1;
                if (k < sig.Count && sig[k].IsWord("INTO")) k++;
                current.InsertTable = catalog.ResolveTable(NameOf(sig, k));
            }
            return current;
        }

        /// <summary>the last part of a possibly qualified name starting at sig[k]</summary>
        static string NameOf(List<Token> sig, int k)
        {
            string name = null;
            while (k < sig.Count && (sig[k].Kind == TokenKind.Word || sig[k].Kind == TokenKind.Quoted))
            {
                name = sig[k].Text;
                if (k + 1 < sig.Count && sig[k + 1].Kind == TokenKind.Dot) k += 2; else break;
            }
            return name;
        }

        /// <summary>DELETE t FROM t JOIN u ON c [WHERE w]  =>  DELETE FROM t USING u WHERE (c) AND (w); DELETE t WHERE w => DELETE FROM t WHERE w</summary>
        static List<Token> RewriteDelete(List<Token> stmt)
        {
            var idx = new List<int>();   // depth-0 significant token indexes
            int d = 0;
            for (int i = 0; i < stmt.Count; i++)
            {
                var t = stmt[i];
                if (t.Kind == TokenKind.LParen) { if (d == 0) idx.Add(i); d++; continue; }
                if (t.Kind == TokenKind.RParen) { d--; continue; }
                if (d == 0 && !t.IsSpace) idx.Add(i);
            }
            var froms = idx.Where(i => stmt[i].IsWord("FROM")).ToList();
            if (froms.Count == 0)
            {
                // DELETE t WHERE ...
                var r = new List<Token>(stmt);
                r.Insert(idx[0] + 1, new Token(TokenKind.Word, " FROM"));
                return r;
            }
            int fromPos = froms[0];
            if (idx.IndexOf(fromPos) == 1) { if (froms.Count < 2) return stmt; fromPos = froms[1]; }
            // DELETE <target> FROM <sources> [WHERE ...]
            int wherePos = idx.FirstOrDefault(i => i > fromPos && stmt[i].IsWord("WHERE"));
            int end = wherePos > 0 ? wherePos : stmt.Count;
            var joinParts = new List<List<Token>>();
            var conds = new List<List<Token>>();
            var first = new List<Token>();
            var part = first;
            bool inCond = false;
            d = 0;
            for (int i = fromPos + 1; i < end; i++)
            {
                var t = stmt[i];
                if (t.Kind == TokenKind.LParen) d++;
                if (t.Kind == TokenKind.RParen) d--;
                if (d == 0 && (t.IsWord("INNER") || t.IsWord("CROSS")) ) continue;
                if (d == 0 && t.IsWord("JOIN")) { part = new List<Token>(); joinParts.Add(part); inCond = false; continue; }
                if (d == 0 && t.IsWord("ON") && part != first && !inCond) { part = new List<Token>(); conds.Add(part); inCond = true; continue; }
                part.Add(t);
            }
            var r2 = new List<Token>();
            Action<string> w = s => r2.AddRange(TSqlTokenizer.Tokenize(s));
            w("DELETE FROM ");
            r2.AddRange(first);
            if (joinParts.Count > 0)
            {
                w(" USING ");
                for (int j = 0; j < joinParts.Count; j++) { if (j > 0) w(", "); r2.AddRange(joinParts[j]); }
            }
            var allConds = conds.Select(c => c).ToList();
            if (wherePos > 0) allConds.Add(stmt.Skip(wherePos + 1).ToList());
            for (int j = 0; j < allConds.Count; j++)
            {
                w(j == 0 ? " WHERE (" : " AND (");
                r2.AddRange(allConds[j]);
                w(")");
            }
            return r2;
        }

        static int[] Matches(List<Token> t)
        {
            var m = new int[t.Count];
            var stack = new Stack<int>();
            for (int i = 0; i < t.Count; i++)
            {
                m[i] = -1;
                if (t[i].Kind == TokenKind.LParen) stack.Push(i);
                else if (t[i].Kind == TokenKind.RParen && stack.Count > 0) { int o = stack.Pop(); m[o] = i; m[i] = o; }
            }
            foreach (var o in stack) m[o] = t.Count;   // unbalanced: runs to the end
            return m;
        }

        // ---------------------------------------------------------------- expressions

        int NextSig(int i, int to)
        {
            while (i < to && toks[i].IsSpace) i++;
            return i;
        }

        void Emit(StringBuilder sb, int from, int to)
        {
            // LIMITs taken from SELECT TOP: emitted before the token at the given index (or at the end)
            var limits = new List<KeyValuePair<int, string>>();
            // inside ORDER BY: SQL Server sorts NULL first ascending and last descending; PostgreSQL the other way
            bool inOrderBy = false, itemDesc = false;
            for (int i = from; i < to; )
            {
                var t = toks[i];
                if (inOrderBy && (limits.Any(l => l.Key == i) || (t.Kind == TokenKind.Word && (t.IsWord("UNION") || t.IsWord("EXCEPT") || t.IsWord("INTERSECT")
                    || t.IsWord("OFFSET") || t.IsWord("FETCH") || t.IsWord("FOR") || t.IsWord("OPTION") || t.IsWord("LIMIT") || t.IsWord("ROWS") || t.IsWord("RANGE")))))
                {
                    TrimEndSpace(sb, itemDesc ? " NULLS LAST" : " NULLS FIRST");
                    inOrderBy = false;
                }
                foreach (var l in limits.Where(l => l.Key == i).ToList()) { sb.Append(l.Value); limits.Remove(l); }
                if (t.Kind == TokenKind.Word && t.IsWord("ORDER"))
                {
                    int b = NextSig(i + 1, to);
                    if (b < to && toks[b].IsWord("BY"))
                    {
                        for (int q = i; q <= b; q++) sb.Append(toks[q].Text);
                        i = b + 1;
                        inOrderBy = true; itemDesc = false;
                        continue;
                    }
                }
                if (inOrderBy && t.Kind == TokenKind.Comma)
                {
                    TrimEndSpace(sb, itemDesc ? " NULLS LAST" : " NULLS FIRST");
                    itemDesc = false;
                }
                if (inOrderBy && t.Kind == TokenKind.Word && t.IsWord("DESC")) itemDesc = true;
                switch (t.Kind)
                {
                    case TokenKind.Space:
                    case TokenKind.Comment:
                    case TokenKind.Number:
                    case TokenKind.Comma:
                    case TokenKind.Semicolon:
                    case TokenKind.Dot:
                    case TokenKind.Op:
                        sb.Append(t.Text); i++; break;
                    case TokenKind.String:
                        sb.Append(t.Text); i++; break;
                    case TokenKind.Param:
                        sb.Append(t.Text);
                        if (!current.ParameterNames.Contains(t.Text, StringComparer.OrdinalIgnoreCase)) current.ParameterNames.Add(t.Text);
                        i++; break;
                    case TokenKind.Variable:
                        sb.Append(Variable(t.Text)); i++; break;
                    case TokenKind.LParen:
                        {
                            int close = Math.Min(match[i], to);
                            sb.Append('(');
                            Emit(sb, i + 1, close);
                            if (close < to) sb.Append(')');
                            i = close + 1;
                            break;
                        }
                    case TokenKind.RParen:
                        sb.Append(')'); i++; break;
                    case TokenKind.Quoted:
                        {
                            int n = NextSig(i + 1, to);
                            if (string.Equals(t.Text, "dbo", StringComparison.OrdinalIgnoreCase) && n < to && toks[n].Kind == TokenKind.Dot) { i = n + 1; break; }
                            sb.Append(Name(t.Text, true));
                            i++; break;
                        }
                    case TokenKind.Word:
                        i = EmitWord(sb, i, to, limits);
                        break;
                }
            }
            if (inOrderBy) TrimEndSpace(sb, itemDesc ? " NULLS LAST" : " NULLS FIRST");
            foreach (var l in limits) sb.Append(l.Value);
        }

        /// <summary>appends text after the last non-blank character, keeping the trailing blanks after it</summary>
        static void TrimEndSpace(StringBuilder sb, string text)
        {
            int k = sb.Length;
            while (k > 0 && char.IsWhiteSpace(sb[k - 1])) k--;
            sb.Insert(k, text);
        }

        string Variable(string v)
        {
            switch (v.ToUpperInvariant())
            {
                case "@@ROWCOUNT": return RowCountMarker;
                case "@@IDENTITY": return IdentityMarker;
                // These become fixed values. SQL Server instead reports the session's first
                // weekday for @@DATEFIRST, the last statement's error number for @@ERROR, the
                // number of open nested transactions (0 outside any) for @@TRANCOUNT, and its real
                // version text for @@VERSION.
                case "@@DATEFIRST": return "7";
                case "@@ERROR": return "0";
                case "@@TRANCOUNT": return "1";
                case "@@VERSION": return "'Microsoft SQL Server 2008 R2 (stand-in on PostgreSQL)'";
                default: return v;
            }
        }

        int EmitWord(StringBuilder sb, int i, int to, List<KeyValuePair<int, string>> limits)
        {
            var t = toks[i];
            string u = t.Text.ToUpperInvariant();
            int n = NextSig(i + 1, to);
            bool call = n < to && toks[n].Kind == TokenKind.LParen;

            if (u == "DBO" && n < to && toks[n].Kind == TokenKind.Dot) return n + 1;

            if (call)
            {
                int close = Math.Min(match[n], to);
                switch (u)
                {
                    // SCOPE_IDENTITY(), IDENT_CURRENT(...) and @@IDENTITY all become the same
                    // marker, and IDENT_CURRENT's table argument is skipped. SQL Server keeps them
                    // apart: SCOPE_IDENTITY stays in the current scope, @@IDENTITY also sees
                    // values made by triggers, and IDENT_CURRENT reads the named table's last
                    // identity from any session.
                    case "SCOPE_IDENTITY":
                    case "IDENT_CURRENT":
                        sb.Append(IdentityMarker); return close + 1;
                    // PostgreSQL's LOCALTIMESTAMP and now() give the start time of the current
                    // transaction, so repeated calls within one transaction return the same value.
                    // SQL Server reads the clock for each statement.
                    case "GETDATE":
                    case "SYSDATETIME":
                    case "CURRENT_TIMESTAMP":
                        sb.Append("LOCALTIMESTAMP"); return close + 1;
                    case "GETUTCDATE":
                    case "SYSUTCDATETIME":
                        sb.Append("(now() AT TIME ZONE 'utc')"); return close + 1;
                    case "NEWID":
                        sb.Append("gen_random_uuid()"); return close + 1;
                    case "ISNULL": sb.Append("COALESCE"); return i + 1;
                    case "COUNT_BIG": sb.Append("COUNT"); return i + 1;
                    case "LOG": sb.Append("LN"); return i + 1;
                    case "LOG10": sb.Append("LOG"); return i + 1;
                    case "ATN2": sb.Append("ATAN2"); return i + 1;
                    case "CONVERT":
                    case "TRY_CONVERT":
                        EmitConvert(sb, n, close); return close + 1;
                    case "CAST":
                    case "TRY_CAST":
                        EmitCast(sb, n, close); return close + 1;
                    case "DATEADD":
                    case "DATEPART":
                    case "DATEDIFF":
                    case "DATENAME":
                        {
                            int a = NextSig(n + 1, close);
                            string unit;
                            if (a < close && (toks[a].Kind == TokenKind.Word || toks[a].Kind == TokenKind.Quoted || toks[a].Kind == TokenKind.String) && DateUnits.TryGetValue(toks[a].Text.Trim('\''), out unit))
                            {
                                // DATENAME is emitted as DATEPART, so it yields the number of the
                                // part instead of the text SQL Server returns, such as a month's
                                // name. A unit that is not in DateUnits leaves the call as
                                // written.
                                sb.Append(u == "DATENAME" ? "DATEPART" : u).Append("('").Append(unit).Append("'");
                                Emit(sb, a + 1, close);
                                sb.Append(')');
                                return close + 1;
                            }
                            break;
                        }
                }
                if (IsFunctionName(t.Text) || !catalog.Knows(t.Text)) { sb.Append(t.Text); return i + 1; }
            }

            switch (u)
            {
                case "SELECT":
                    {
                        int selectAt = sb.Length;
                        sb.Append(t.Text);
                        int k = NextSig(i + 1, to);
                        int afterDistinct = k;
                        if (k < to && (toks[k].IsWord("DISTINCT") || toks[k].IsWord("ALL"))) afterDistinct = NextSig(k + 1, to);
                        if (afterDistinct < to && toks[afterDistinct].IsWord("TOP"))
                        {
                            // copy what lies between SELECT and TOP (DISTINCT)
                            for (int j = i + 1; j < afterDistinct; j++) sb.Append(toks[j].Text);
                            int v = NextSig(afterDistinct + 1, to);
                            var lim = new StringBuilder();
                            int next;
                            if (v < to && toks[v].Kind == TokenKind.LParen)
                            {
                                int c = Math.Min(match[v], to);
                                Emit(lim, v + 1, c);
                                next = c + 1;
                            }
                            else { Emit(lim, v, v + 1); next = v + 1; }
                            int p = NextSig(next, to);
                            if (p < to && toks[p].IsWord("PERCENT")) next = p + 1;   // not mapped: taken as a row count
                            p = NextSig(next, to);
                            // WITH TIES is skipped, so the LIMIT cuts the rows off at the count.
                            // SQL Server also returns the rows that tie with the last one in the
                            // ORDER BY.
                            if (p < to && toks[p].IsWord("WITH") && NextSig(p + 1, to) < to && toks[NextSig(p + 1, to)].IsWord("TIES")) next = NextSig(p + 1, to) + 1;
                            // the scope of this SELECT ends at the end of the range or at a set operator
                            int end = to, j2 = next;
                            while (j2 < to)
                            {
                                if (toks[j2].Kind == TokenKind.LParen) { j2 = match[j2] + 1; continue; }
                                if (toks[j2].IsWord("UNION") || toks[j2].IsWord("EXCEPT") || toks[j2].IsWord("INTERSECT")) { end = j2; break; }
                                j2++;
                            }
                            bool wrap = end < to;
                            if (wrap) sb.Insert(selectAt, "(");
                            limits.Add(new KeyValuePair<int, string>(end, " LIMIT " + lim + (wrap ? ") " : "")));
                            return next;
                        }
                        return i + 1;
                    }
                case "CROSS":
                case "OUTER":
                    {
                        int k = NextSig(i + 1, to);
                        if (k < to && toks[k].IsWord("APPLY"))
                        {
                            bool outer = u == "OUTER";
                            int j = k + 1;
                            // a parenthesized join tree ((SELECT NULL) AS t1 OUTER APPLY (...) AS t2) takes no LATERAL: the lateral items inside it see the tables on the left
                            int g0 = NextSig(j, to);
                            bool tree = false;
                            if (g0 < to && toks[g0].Kind == TokenKind.LParen)
                            {
                                int f0 = NextSig(g0 + 1, to);
                                tree = f0 < to && !(toks[f0].IsWord("SELECT") || toks[f0].IsWord("WITH") || toks[f0].IsWord("VALUES"));
                            }
                            sb.Append(outer ? "LEFT JOIN" : "CROSS JOIN").Append(tree ? "" : " LATERAL");
                            if (!outer) return j;
                            // the derived table, its alias and column list, then ON true
                            int g = NextSig(j, to);
                            for (int q = j; q < g; q++) sb.Append(toks[q].Text);
                            if (g < to && toks[g].Kind == TokenKind.LParen)
                            {
                                int c = Math.Min(match[g], to);
                                sb.Append('(');
                                Emit(sb, g + 1, c);
                                sb.Append(')');
                                j = c + 1;
                            }
                            else
                            {
                                // a table-valued function: name(args)
                                int f = NextSig(g + 1, to);
                                if (f < to && toks[f].Kind == TokenKind.LParen) { Emit(sb, g, match[f] + 1); j = match[f] + 1; }
                                else { Emit(sb, g, g + 1); j = g + 1; }
                            }
                            int a = NextSig(j, to);
                            if (a < to && toks[a].IsWord("AS")) { Emit(sb, j, a + 1); j = a + 1; a = NextSig(j, to); }
                            if (a < to && (toks[a].Kind == TokenKind.Quoted || (toks[a].Kind == TokenKind.Word && !Keywords.Contains(toks[a].Text))))
                            {
                                Emit(sb, j, a + 1); j = a + 1;
                                int cl = NextSig(j, to);
                                if (cl < to && toks[cl].Kind == TokenKind.LParen) { Emit(sb, j, match[cl] + 1); j = match[cl] + 1; }
                            }
                            sb.Append(" ON true");
                            return j;
                        }
                        break;
                    }
                case "LIKE":
                    // ILIKE always compares case-insensitively, while in SQL Server the case
                    // sensitivity of LIKE follows the collation of the compared text.
                    sb.Append("ILIKE"); return i + 1;
                case "GETDATE":
                case "CURRENT_TIMESTAMP":
                    sb.Append("LOCALTIMESTAMP"); return i + 1;
            }
            if (Keywords.Contains(t.Text)) { sb.Append(t.Text); return i + 1; }
            sb.Append(Name(t.Text, false));
            return i + 1;
        }

        /// <summary>CONVERT(type, expr[, style]) => CAST(expr AS pgtype) or to_char(expr, format)</summary>
        void EmitConvert(StringBuilder sb, int lp, int rp)
        {
            var args = SplitArgs(lp, rp);
            if (args.Count < 2) { sb.Append("CAST"); Emit(sb, lp, rp + 1); return; }
            string type = MapType(args[0].Key, args[0].Value);
            // A style takes effect only for a text or varchar target and only when DateStyles
            // lists it; otherwise it is dropped. CONVERT(datetime, '31/12/2020', 103) thus becomes
            // CAST('31/12/2020' AS timestamp), and PostgreSQL reads that text by its own date
            // settings rather than by style 103.
            if (args.Count >= 3)
            {
                string style = string.Concat(Enumerable.Range(args[2].Key, args[2].Value - args[2].Key).Select(k => toks[k]).Where(k => !k.IsSpace).Select(k => k.Text));
                string fmt;
                if ((type == "text" || type.StartsWith("varchar")) && DateStyles.TryGetValue(style, out fmt))
                {
                    sb.Append("CAST(to_char(");
                    Emit(sb, args[1].Key, args[1].Value);
                    sb.Append(", '").Append(fmt).Append("') AS ").Append(type).Append(')');
                    return;
                }
            }
            sb.Append("CAST(");
            EmitWhole(sb, type, args[1].Key, args[1].Value);
            sb.Append(" AS ").Append(type).Append(')');
        }

        /// <summary>SQL Server truncates a fraction converted to a whole number; PostgreSQL would round it</summary>
        void EmitWhole(StringBuilder sb, string type, int from, int to)
        {
            bool whole = type == "integer" || type == "bigint" || (type == "smallint" && !bitTarget);
            if (whole) sb.Append("sqlserver_standin_trunc(");
            Emit(sb, from, to);
            if (whole) sb.Append(')');
        }

        void EmitCast(StringBuilder sb, int lp, int rp)
        {
            int asPos = -1;
            for (int k = lp + 1; k < rp; k++)
            {
                if (toks[k].Kind == TokenKind.LParen) { k = match[k]; continue; }
                if (toks[k].IsWord("AS")) asPos = k;
            }
            if (asPos < 0) { sb.Append("CAST"); Emit(sb, lp, rp + 1); return; }
            string type = MapType(asPos + 1, rp);
            sb.Append("CAST(");
            EmitWhole(sb, type, lp + 1, asPos);
            sb.Append(" AS ").Append(type).Append(')');
        }

        List<KeyValuePair<int, int>> SplitArgs(int lp, int rp)
        {
            var r = new List<KeyValuePair<int, int>>();
            int s = lp + 1;
            for (int k = lp + 1; k < rp; k++)
            {
                if (toks[k].Kind == TokenKind.LParen) { k = match[k]; continue; }
                if (toks[k].Kind == TokenKind.Comma) { r.Add(new KeyValuePair<int, int>(s, k)); s = k + 1; }
            }
            r.Add(new KeyValuePair<int, int>(s, rp));
            return r;
        }

        bool bitTarget;

        string MapType(int from, int to)
        {
            var sig = new List<Token>();
            for (int k = from; k < to; k++) if (!toks[k].IsSpace) sig.Add(toks[k]);
            if (sig.Count == 0) return "text";
            string name = sig[0].Text.ToUpperInvariant();
            bitTarget = name == "BIT";
            var args = sig.Skip(1).Where(x => x.Kind == TokenKind.Number || x.Kind == TokenKind.Word).Select(x => x.Text).ToList();
            string len = args.Count > 0 && !args[0].Equals("MAX", StringComparison.OrdinalIgnoreCase) ? args[0] : null;
            switch (name)
            {
                case "INT": case "INTEGER": return "integer";
                case "BIGINT": return "bigint";
                // BIT becomes smallint and skips truncation, so CAST(5 AS BIT) gives 5 where SQL
                // Server gives 1 for any nonzero value. TINYINT as smallint also accepts values
                // outside SQL Server's range of 0 to 255.
                case "SMALLINT": case "TINYINT": case "BIT": return "smallint";
                case "DECIMAL": case "NUMERIC":
                    return args.Count >= 2 ? "numeric(" + args[0] + "," + args[1] + ")" : args.Count == 1 ? "numeric(" + args[0] + ",0)" : "numeric(18,0)";
                case "MONEY": return "numeric(19,4)";
                case "SMALLMONEY": return "numeric(10,4)";
                case "FLOAT": return len != null && int.Parse(len) <= 24 ? "real" : "double precision";
                case "REAL": return "real";
                // CHAR and NCHAR become varchar, so converted values are not padded with blanks to
                // the declared length as in SQL Server's fixed-length types.
                case "NVARCHAR": case "VARCHAR": case "NCHAR": case "CHAR":
                    return len != null ? "varchar(" + len + ")" : "text";
                case "NTEXT": case "TEXT": case "SYSNAME": case "SQL_VARIANT": return "text";
                case "DATETIME": case "DATETIME2": case "SMALLDATETIME": return "timestamp";
                case "DATE": return "date";
                case "TIME": return "time";
                // PostgreSQL's timestamptz does not keep the offset it was given, whereas SQL
                // Server's datetimeoffset stores it with the value.
                case "DATETIMEOFFSET": return "timestamptz";
                case "UNIQUEIDENTIFIER": return "uuid";
                case "VARBINARY": case "BINARY": case "IMAGE": case "TIMESTAMP": case "ROWVERSION": return "bytea";
                case "XML": return "xml";
                default: return string.Join(" ", sig.Select(x => x.Text));
            }
        }

        // ---------------------------------------------------------------- names

        static readonly HashSet<string> Functions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "COUNT","SUM","MIN","MAX","AVG","ABS","ROUND","FLOOR","CEILING","POWER","SQRT","EXP","LN","SIGN","SQUARE","LEFT","RIGHT",
            "SUBSTRING","LTRIM","RTRIM","UPPER","LOWER","REPLACE","REVERSE","LEN","CHARINDEX","DATALENGTH","COALESCE","NULLIF",
            "ROW_NUMBER","RANK","DENSE_RANK","SPACE","REPLICATE","STUFF","SIN","COS","TAN","ASIN","ACOS","ATAN","ATAN2","RAND","PI",
            "EXISTS","IN","VALUES","OVER","LOWER","STRPOS","CONCAT","TRIM","DATEPART","DATEADD","DATEDIFF","YEAR","MONTH","DAY"
        };

        static bool IsFunctionName(string w) { return Functions.Contains(w) || Keywords.Contains(w); }

        string Name(string name, bool quoted)
        {
            string actual = catalog.Resolve(name, scope);
            if (actual != null) return Quote(actual);
            return quoted ? Quote(name) : name;
        }

        internal static string Quote(string name) { return "\"" + name.Replace("\"", "\"\"") + "\""; }
        static string Lit(string s) { return "'" + s.Replace("'", "''") + "'"; }
    }
}
