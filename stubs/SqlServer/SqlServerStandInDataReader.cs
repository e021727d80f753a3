// Stand-in of SQL Server for this project: a data reader over Npgsql's that converts values to the CLR types the caller asks for.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Npgsql;

namespace SqlServerStandIn
{
    /// <summary>
    /// Unlike SqlDataReader, whose typed getters do no conversion and throw InvalidCastException
    /// when the column holds another type, the getters here convert. Bools count as 1/0 and strings
    /// are parsed. GetInt16, GetInt32 and GetInt64 truncate fractions: GetInt32 on 2.9m gives 2,
    /// while GetByte, which skips that step, rounds it to 3. GetValue returns what Npgsql returns,
    /// so a bit column kept as smallint gives a short, not the bool SqlDataReader would give.
    /// </summary>
    public sealed class SqlServerStandInDataReader : DbDataReader
    {
        readonly NpgsqlDataReader inner;    // null: a batch without rows
        readonly NpgsqlCommand command;
        readonly SqlServerStandInConnection connection;
        readonly CommandBehavior behavior;
        readonly int affected;
        readonly Action<bool> done;      // releases (true) or rolls back (false) the batch's savepoint
        bool closed, failed;

        internal SqlServerStandInDataReader(NpgsqlDataReader inner, NpgsqlCommand command, SqlServerStandInConnection connection, CommandBehavior behavior, int affected, Action<bool> done)
        {
            this.done = done;
            this.inner = inner;
            this.command = command;
            this.connection = connection;
            this.behavior = behavior;
            this.affected = affected;
        }

        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return inner == null ? 0 : inner.FieldCount; } }
        public override bool HasRows { get { return inner != null && inner.HasRows; } }
        public override bool IsClosed { get { return closed; } }
        public override int RecordsAffected { get { return inner == null ? affected : (inner.RecordsAffected >= 0 ? inner.RecordsAffected : affected); } }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

        public override bool Read()
        {
            try { return inner != null && inner.Read(); }
            catch (PostgresException e) { failed = true; throw SqlServerErrors.Translate(e, connection.ServerVersion, connection.Inner); }
        }

        public override bool NextResult()
        {
            try { return inner != null && inner.NextResult(); }
            catch (PostgresException e) { failed = true; throw SqlServerErrors.Translate(e, connection.ServerVersion, connection.Inner); }
        }

        public override void Close()
        {
            if (closed) return;
            closed = true;
            try { if (inner != null) inner.Close(); }
            catch (PostgresException) { failed = true; }
            if (command != null) command.Dispose();
            if (done != null) done(!failed);
            if ((behavior & CommandBehavior.CloseConnection) != 0) connection.Close();
        }

        protected override void Dispose(bool disposing) { if (disposing) Close(); base.Dispose(disposing); }

        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override Type GetFieldType(int ordinal) { return inner.GetFieldType(ordinal); }
        public override DataTable GetSchemaTable() { return inner == null ? null : inner.GetSchemaTable(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this, (behavior & CommandBehavior.CloseConnection) != 0); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }

        /// <summary>the value as PostgreSQL gave it</summary>
        public override object GetValue(int ordinal) { return inner.GetValue(ordinal); }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        static IFormatProvider Inv { get { return CultureInfo.InvariantCulture; } }

        public override bool GetBoolean(int ordinal)
        {
            object v = GetValue(ordinal);
            if (v is bool) return (bool)v;
            if (v is string) { var s = ((string)v).Trim(); return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase); }
            return Convert.ToDecimal(v, Inv) != 0m;   // bit columns are smallint: 1/0
        }

        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal), Inv); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(Whole(GetValue(ordinal)), Inv); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(Whole(GetValue(ordinal)), Inv); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(Whole(GetValue(ordinal)), Inv); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(Num(GetValue(ordinal)), Inv); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(Num(GetValue(ordinal)), Inv); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(Num(GetValue(ordinal)), Inv); }

        /// <summary>bools count as 1/0</summary>
        static object Num(object v)
        {
            if (v is bool) return (bool)v ? 1 : 0;
            return v;
        }

        /// <summary>whole numbers from fractional ones are truncated, as C# casts and SQL Server do</summary>
        static object Whole(object v)
        {
            if (v is decimal) return decimal.Truncate((decimal)v);
            if (v is double) return Math.Truncate((double)v);
            if (v is float) return Math.Truncate((float)v);
            return Num(v);
        }

        public override DateTime GetDateTime(int ordinal)
        {
            object v = GetValue(ordinal);
            if (v is DateTime) return (DateTime)v;
            if (v is DateTimeOffset) return ((DateTimeOffset)v).LocalDateTime;
            if (v is string) return DateTime.Parse((string)v, Inv);
            return Convert.ToDateTime(v, Inv);
        }

        public override Guid GetGuid(int ordinal)
        {
            object v = GetValue(ordinal);
            if (v is Guid) return (Guid)v;
            if (v is byte[]) return new Guid((byte[])v);
            return new Guid(Convert.ToString(v, Inv));
        }

        public override string GetString(int ordinal)
        {
            object v = GetValue(ordinal);
            if (v is string) return (string)v;
            if (v is bool) return (bool)v ? "1" : "0";
            return Convert.ToString(v, Inv);
        }

        /// <summary>
        /// SqlDataReader does not support GetChar and throws NotSupportedException. Here the first
        /// character of the value's text is returned, so 42 gives '4', and an empty string gives
        /// '\0'.
        /// </summary>
        public override char GetChar(int ordinal)
        {
            object v = GetValue(ordinal);
            if (v is char) return (char)v;
            string s = Convert.ToString(v, Inv);
            return string.IsNullOrEmpty(s) ? '\0' : s[0];
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var b = (byte[])GetValue(ordinal);
            if (buffer == null) return b.Length;
            int n = (int)Math.Max(0, Math.Min(length, b.Length - dataOffset));
            Array.Copy(b, dataOffset, buffer, bufferOffset, n);
            return n;
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            var s = GetString(ordinal);
            if (buffer == null) return s.Length;
            int n = (int)Math.Max(0, Math.Min(length, s.Length - dataOffset));
            s.CopyTo((int)dataOffset, buffer, bufferOffset, n);
            return n;
        }
    }
}
