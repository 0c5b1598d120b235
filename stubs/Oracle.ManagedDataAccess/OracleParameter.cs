// Stand-in for ODP.NET's OracleParameter, OracleParameterCollection and OracleDbType, written from
// this project's calls. A parameter becomes an Npgsql parameter typed as Oracle would compare it.
using System;
using System.Collections.Generic;
using NpgsqlTypes;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType
    {
        Date,
        Int16,
        Int32,
        Varchar2
    }

    public sealed class OracleParameter
    {
        private OracleDbType? dbType;

        public OracleParameter(string parameterName, object obj)
        {
            ParameterName = parameterName;
            Value = obj;
        }

        public OracleParameter(string parameterName, OracleDbType type)
        {
            ParameterName = parameterName;
            dbType = type;
        }

        public string ParameterName { get; set; }

        public OracleDbType OracleDbType
        {
            get { return dbType ?? OracleDbType.Varchar2; }
            set { dbType = value; }
        }

        public object Value { get; set; }

        /// <summary>
        /// Numbers go as numeric (so :h/24 is a fraction), dates as timestamp (a DATE drops its
        /// fraction of a second), strings untyped so the server reads them as the column's type.
        /// </summary>
        internal void Bind(Npgsql.NpgsqlParameter p)
        {
            object v = Value ?? DBNull.Value;
            if (v is string && ((string)v).Length == 0)
                v = DBNull.Value; // Oracle stores an empty string as NULL
            if (v is DBNull)
            {
                p.NpgsqlDbType = dbType == OracleDbType.Date ? NpgsqlDbType.Timestamp
                    : dbType == OracleDbType.Int16 || dbType == OracleDbType.Int32 ? NpgsqlDbType.Numeric : NpgsqlDbType.Unknown;
            }
            else if (v is DateTime)
            {
                var d = (DateTime)v;
                p.NpgsqlDbType = NpgsqlDbType.Timestamp;
                if (dbType == OracleDbType.Date)
                    v = d.AddTicks(-(d.Ticks % TimeSpan.TicksPerSecond));
            }
            else if (v is string || v is char || dbType == OracleDbType.Varchar2)
            {
                p.NpgsqlDbType = NpgsqlDbType.Unknown;
                v = Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (v is Enum || v is IConvertible && Type.GetTypeCode(v.GetType()) >= TypeCode.SByte && Type.GetTypeCode(v.GetType()) <= TypeCode.Decimal)
            {
                p.NpgsqlDbType = NpgsqlDbType.Numeric;
                v = Convert.ToDecimal(v);
            }
            p.Value = v;
        }
    }

    public sealed class OracleParameterCollection : List<OracleParameter>
    {
        public new OracleParameter Add(OracleParameter parameter)
        {
            base.Add(parameter);
            return parameter;
        }

        public OracleParameter Add(string name, object val)
        {
            return Add(new OracleParameter(name, val));
        }

        public OracleParameter Add(string name, OracleDbType dbType)
        {
            return Add(new OracleParameter(name, dbType));
        }
    }
}
