// Stand-in of SQL Server for this project: splits T-SQL text into tokens for the rewriter.
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
    internal enum TokenKind { Space, Comment, Word, Quoted, String, Number, Param, Variable, LParen, RParen, Comma, Semicolon, Dot, Op }

    internal sealed class Token
    {
        public TokenKind Kind;
        public string Text;      // for Quoted: the bare name; for String: the source text without the N prefix
        public Token(TokenKind kind, string text) { Kind = kind; Text = text; }
        public bool IsWord(string w) { return Kind == TokenKind.Word && string.Equals(Text, w, System.StringComparison.OrdinalIgnoreCase); }
        public bool IsSpace { get { return Kind == TokenKind.Space || Kind == TokenKind.Comment; } }
        public override string ToString() { return Text; }
    }

    internal static class TSqlTokenizer
    {
        public static List<Token> Tokenize(string sql)
        {
            var list = new List<Token>();
            int i = 0, n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < n && char.IsWhiteSpace(sql[i])) i++;
                    list.Add(new Token(TokenKind.Space, sql.Substring(start, i - start)));
                }
                else if (c == '-' && i + 1 < n && sql[i + 1] == '-')
                {
                    while (i < n && sql[i] != '\n') i++;
                    list.Add(new Token(TokenKind.Comment, sql.Substring(start, i - start)));
                }
                else if (c == '/' && i + 1 < n && sql[i + 1] == '*')
                {
                    int e = sql.IndexOf("*/", i + 2, System.StringComparison.Ordinal);
                    i = e < 0 ? n : e + 2;
                    list.Add(new Token(TokenKind.Comment, sql.Substring(start, i - start)));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\''))
                {
                    if (c != '\'') i++;
                    int s = i;
                    i++;
                    while (i < n)
                    {
                        if (sql[i] == '\'') { if (i + 1 < n && sql[i + 1] == '\'') { i += 2; continue; } i++; break; }
                        i++;
                    }
                    list.Add(new Token(TokenKind.String, sql.Substring(s, i - s)));
                }
                else if (c == '[' || c == '"')
                {
                    // Text in double quotes is always read as a quoted name here, while SQL Server
                    // reads it as a string literal when QUOTED_IDENTIFIER is OFF.
                    char close = c == '[' ? ']' : '"';
                    var sb = new StringBuilder();
                    i++;
                    while (i < n)
                    {
                        if (sql[i] == close) { if (i + 1 < n && sql[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; }
                        sb.Append(sql[i]); i++;
                    }
                    list.Add(new Token(TokenKind.Quoted, sb.ToString()));
                }
                else if (c == '@')
                {
                    bool twice = i + 1 < n && sql[i + 1] == '@';
                    i += twice ? 2 : 1;
                    while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '#' || sql[i] == '$')) i++;
                    list.Add(new Token(twice ? TokenKind.Variable : TokenKind.Param, sql.Substring(start, i - start)));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
                {
                    while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    if (i < n && (sql[i] == 'e' || sql[i] == 'E') && i + 1 < n && (char.IsDigit(sql[i + 1]) || sql[i + 1] == '-' || sql[i + 1] == '+'))
                    {
                        i += 2;
                        while (i < n && char.IsDigit(sql[i])) i++;
                    }
                    list.Add(new Token(TokenKind.Number, sql.Substring(start, i - start)));
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '#' || sql[i] == '$')) i++;
                    list.Add(new Token(TokenKind.Word, sql.Substring(start, i - start)));
                }
                else if (c == '(') { i++; list.Add(new Token(TokenKind.LParen, "(")); }
                else if (c == ')') { i++; list.Add(new Token(TokenKind.RParen, ")")); }
                else if (c == ',') { i++; list.Add(new Token(TokenKind.Comma, ",")); }
                else if (c == ';') { i++; list.Add(new Token(TokenKind.Semicolon, ";")); }
                else if (c == '.') { i++; list.Add(new Token(TokenKind.Dot, ".")); }
                else
                {
                    i++;
                    if (i < n && ((c == '<' && (sql[i] == '=' || sql[i] == '>')) || (c == '>' && sql[i] == '=') || (c == '!' && (sql[i] == '=' || sql[i] == '<' || sql[i] == '>'))))
                        i++;
                    list.Add(new Token(TokenKind.Op, sql.Substring(start, i - start)));
                }
            }
            return list;
        }
    }
}
