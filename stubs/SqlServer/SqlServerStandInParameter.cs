// Stand-in of SQL Server for this project: a command parameter, handed on to Npgsql with its value converted.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    /// <summary>
    /// Only the bare name, the direction and the converted value reach Npgsql through ToNpgsql,
    /// plus a PostgreSQL type when the value is null. Size, Precision and Scale are kept but never
    /// sent, whereas SqlParameter uses them to declare the parameter. DbType and SqlDbType are
    /// stored apart, so setting one leaves the other as it was; in SqlParameter each follows the
    /// other. An unset SqlDbType reads as NVarChar instead of being inferred from Value.
    /// </summary>
    public sealed class SqlServerStandInParameter : DbParameter
    {
        DbType dbType = DbType.String;
        bool dbTypeSet;
        SqlDbType? sqlDbType;

        public SqlServerStandInParameter() { }
        public SqlServerStandInParameter(string name, object value) { ParameterName = name; Value = value; }

        public override DbType DbType { get { return dbType; } set { dbType = value; dbTypeSet = true; } }
        /// <summary>set by LINQ to SQL when it types its parameters</summary>
        public SqlDbType SqlDbType { get { return sqlDbType ?? SqlDbType.NVarChar; } set { sqlDbType = value; } }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; } = "";
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override int Size { get; set; }
        public override byte Precision { get; set; }
        public override byte Scale { get; set; }

        public override void ResetDbType() { dbType = DbType.String; dbTypeSet = false; sqlDbType = null; }

        internal string BareName { get { return ParameterName.TrimStart('@', ':'); } }

        internal NpgsqlParameter ToNpgsql()
        {
            var p = new NpgsqlParameter { ParameterName = BareName, Direction = Direction };
            object v = ToPostgres(Value);
            if (v == null || v == DBNull.Value)
            {
                p.Value = DBNull.Value;
                var t = NullType();
                if (t.HasValue) p.NpgsqlDbType = t.Value;
            }
            else p.Value = v;
            return p;
        }

        /// <summary>CLR value => the value PostgreSQL gets: bool as 1/0 (bit columns are smallint), char as text, enums as numbers</summary>
        internal static object ToPostgres(object v)
        {
            if (v == null || v == DBNull.Value) return DBNull.Value;
            if (v is bool) return (short)((bool)v ? 1 : 0);
            if (v is char) return v.ToString();
            if (v is char[]) return new string((char[])v);
            if (v is Enum) v = Convert.ChangeType(v, Enum.GetUnderlyingType(v.GetType()));
            if (v is byte || v is sbyte) return Convert.ToInt16(v);
            if (v is ushort) return Convert.ToInt32(v);
            if (v is uint) return Convert.ToInt64(v);
            if (v is ulong) return Convert.ToDecimal(v);
            if (v is System.Data.Linq.Binary) return ((System.Data.Linq.Binary)v).ToArray();
            if (v is System.Xml.Linq.XElement || v is System.Xml.Linq.XDocument) return v.ToString();
            return v;
        }

        NpgsqlDbType? NullType()
        {
            if (sqlDbType.HasValue)
            {
                switch (sqlDbType.Value)
                {
                    case SqlDbType.Bit: case SqlDbType.SmallInt: case SqlDbType.TinyInt: return NpgsqlDbType.Smallint;
                    case SqlDbType.Int: return NpgsqlDbType.Integer;
                    case SqlDbType.BigInt: return NpgsqlDbType.Bigint;
                    case SqlDbType.Decimal: case SqlDbType.Money: case SqlDbType.SmallMoney: return NpgsqlDbType.Numeric;
                    case SqlDbType.Float: return NpgsqlDbType.Double;
                    case SqlDbType.Real: return NpgsqlDbType.Real;
                    case SqlDbType.DateTime: case SqlDbType.DateTime2: case SqlDbType.SmallDateTime: return NpgsqlDbType.Timestamp;
                    case SqlDbType.Date: return NpgsqlDbType.Date;
                    case SqlDbType.Time: return NpgsqlDbType.Time;
                    case SqlDbType.UniqueIdentifier: return NpgsqlDbType.Uuid;
                    case SqlDbType.Binary: case SqlDbType.VarBinary: case SqlDbType.Image: case SqlDbType.Timestamp: return NpgsqlDbType.Bytea;
                    default: return NpgsqlDbType.Text;
                }
            }
            if (!dbTypeSet) return null;
            switch (dbType)
            {
                case DbType.Boolean: case DbType.Int16: case DbType.Byte: case DbType.SByte: return NpgsqlDbType.Smallint;
                case DbType.Int32: case DbType.UInt16: return NpgsqlDbType.Integer;
                case DbType.Int64: case DbType.UInt32: return NpgsqlDbType.Bigint;
                case DbType.Decimal: case DbType.Currency: case DbType.VarNumeric: case DbType.UInt64: return NpgsqlDbType.Numeric;
                case DbType.Double: return NpgsqlDbType.Double;
                case DbType.Single: return NpgsqlDbType.Real;
                case DbType.DateTime: case DbType.DateTime2: return NpgsqlDbType.Timestamp;
                case DbType.Date: return NpgsqlDbType.Date;
                case DbType.Time: return NpgsqlDbType.Time;
                case DbType.Guid: return NpgsqlDbType.Uuid;
                case DbType.Binary: return NpgsqlDbType.Bytea;
                default: return NpgsqlDbType.Text;
            }
        }
    }

    /// <summary>
    /// SqlParameterCollection throws when its string indexer is set with an unknown name and
    /// rejects a parameter that is already in a collection. This list instead appends the parameter
    /// when the name is not found, and it accepts the same parameter more than once.
    /// </summary>
    public sealed class SqlServerStandInParameterCollection : DbParameterCollection
    {
        readonly List<SqlServerStandInParameter> items = new List<SqlServerStandInParameter>();
        readonly object sync = new object();

        internal IEnumerable<SqlServerStandInParameter> Items { get { return items; } }

        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return sync; } }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsReadOnly { get { return false; } }
        public override bool IsSynchronized { get { return false; } }

        static SqlServerStandInParameter Cast(object value)
        {
            var p = value as SqlServerStandInParameter;
            if (p == null) throw new InvalidCastException("The stand-in of SQL Server takes only SqlServerStandInParameter parameters.");
            return p;
        }

        public override int Add(object value) { items.Add(Cast(value)); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (var v in values) Add(v); }
        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains(value as SqlServerStandInParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf(value as SqlServerStandInParameter); }
        public override int IndexOf(string parameterName)
        {
            string bare = (parameterName ?? "").TrimStart('@', ':');
            return items.FindIndex(p => string.Equals(p.BareName, bare, StringComparison.OrdinalIgnoreCase));
        }
        public override void Insert(int index, object value) { items.Insert(index, Cast(value)); }
        public override void Remove(object value) { items.Remove(value as SqlServerStandInParameter); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { int i = IndexOf(parameterName); if (i >= 0) items.RemoveAt(i); }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        protected override DbParameter GetParameter(string parameterName)
        {
            int i = IndexOf(parameterName);
            if (i < 0) throw new IndexOutOfRangeException("No parameter named " + parameterName);
            return items[i];
        }
        protected override void SetParameter(int index, DbParameter value) { items[index] = Cast(value); }
        protected override void SetParameter(string parameterName, DbParameter value)
        {
            int i = IndexOf(parameterName);
            if (i < 0) items.Add(Cast(value)); else items[i] = Cast(value);
        }
    }
}
