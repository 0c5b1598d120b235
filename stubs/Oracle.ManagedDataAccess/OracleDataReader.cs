// Stand-in for ODP.NET's OracleDataReader, written from this project's calls. The rows are read in
// full when the command runs (the project never closes its readers and runs further commands on
// the same connection), and Get* convert from any numeric or date column as ODP.NET's do.
using System;
using System.Collections.Generic;
using System.Globalization;
using Oracle.ManagedDataAccess.Types;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// Copies the column names and every row of an Npgsql reader into memory when built, then Read
    /// moves a cursor over that list, and each Get* converts the current row's boxed value with
    /// Convert and the invariant culture.
    /// </summary>
    public sealed class OracleDataReader
    {
        private readonly string[] names;
        private readonly List<object[]> rows = new List<object[]>();
        private int current = -1;

        internal OracleDataReader(Npgsql.NpgsqlDataReader reader)
        {
            using (reader)
            {
                names = new string[reader.FieldCount];
                for (int i = 0; i < names.Length; i++)
                    names[i] = reader.GetName(i);
                while (reader.Read())
                {
                    var row = new object[names.Length];
                    reader.GetValues(row);
                    rows.Add(row);
                }
            }
        }

        public bool HasRows
        {
            get { return rows.Count > 0; }
        }

        public bool Read()
        {
            return ++current < rows.Count;
        }

        public int GetOrdinal(string name)
        {
            int i = Array.FindIndex(names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0)
                throw new IndexOutOfRangeException(name);
            return i;
        }

        public bool IsDBNull(int i)
        {
            return rows[current][i] is DBNull;
        }

        public string GetString(int i)
        {
            return Convert.ToString(rows[current][i], CultureInfo.InvariantCulture);
        }

        public int GetInt32(int i)
        {
            return Convert.ToInt32(rows[current][i], CultureInfo.InvariantCulture);
        }

        public short GetInt16(int i)
        {
            return Convert.ToInt16(rows[current][i], CultureInfo.InvariantCulture);
        }

        public decimal GetDecimal(int i)
        {
            return Convert.ToDecimal(rows[current][i], CultureInfo.InvariantCulture);
        }

        public DateTime GetDateTime(int i)
        {
            return Convert.ToDateTime(rows[current][i], CultureInfo.InvariantCulture);
        }

        public OracleDate GetOracleDate(int i)
        {
            return new OracleDate(GetDateTime(i));
        }
    }
}
