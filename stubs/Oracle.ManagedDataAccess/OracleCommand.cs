// Stand-in for ODP.NET's OracleCommand, written from this project's calls. The SQL is handed to
// PostgreSQL after OracleSql.Rewrite; parameters bind by name when BindByName is set, otherwise in
// the order they were added, as ODP.NET does.
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleCommand : IDisposable
    {
        public OracleCommand()
        {
        }

        public OracleCommand(string cmdText, OracleConnection conn)
        {
            CommandText = cmdText;
            Connection = conn;
        }

        public OracleConnection Connection { get; set; }

        public string CommandText { get; set; }

        public CommandType CommandType { get; set; }

        public bool BindByName { get; set; }

        public int CommandTimeout { get; set; }

        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();

        public OracleDataReader ExecuteReader()
        {
            using (var cmd = Prepare())
                return new OracleDataReader(cmd.ExecuteReader());
        }

        public int ExecuteNonQuery()
        {
            using (var cmd = Prepare())
                return cmd.ExecuteNonQuery();
        }

        /// <summary>Whole numbers come back as decimal, as Oracle NUMBER does.</summary>
        public object ExecuteScalar()
        {
            using (var cmd = Prepare())
            {
                object result = cmd.ExecuteScalar();
                if (result is long || result is int || result is short)
                    result = Convert.ToDecimal(result);
                return result;
            }
        }

        public void Dispose()
        {
        }

        private NpgsqlCommand Prepare()
        {
            var cmd = new NpgsqlCommand();
            cmd.Connection = Connection.Npgsql;
            cmd.CommandTimeout = CommandTimeout;
            cmd.CommandText = OracleSql.Rewrite(CommandText, (name, position) =>
            {
                OracleParameter source = BindByName
                    ? Parameters.Find(p => string.Equals(p.ParameterName.TrimStart(':'), name, StringComparison.OrdinalIgnoreCase))
                    : position < Parameters.Count ? Parameters[position] : null;
                if (source == null)
                    throw new InvalidOperationException("ORA-01008: not all variables bound (:" + name + ")");
                string placeholder = "p" + cmd.Parameters.Count;
                var p = new NpgsqlParameter { ParameterName = placeholder };
                source.Bind(p);
                cmd.Parameters.Add(p);
                return "@" + placeholder;
            });
            // ODP.NET sets the session's date language from the thread's culture, so the date text
            // that a 'Mon' mask parses names its month as that culture does; the server reads English.
            cmd.CommandText = Regex.Replace(cmd.CommandText, @"(\bto_date\s*\(\s*)(?:'([^']*)'|@(p\d+))(?=\s*,\s*'[^']*mon)", m =>
            {
                if (!m.Groups[3].Success)
                    return m.Groups[1].Value + "'" + EnglishMonth(m.Groups[2].Value) + "'";
                var p = cmd.Parameters[m.Groups[3].Value];
                if (p.Value is string)
                    p.Value = EnglishMonth((string)p.Value);
                return m.Value;
            }, RegexOptions.IgnoreCase);
            return cmd;
        }

        private static string EnglishMonth(string date)
        {
            var names = CultureInfo.CurrentCulture.DateTimeFormat;
            var english = CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedMonthNames;
            for (int month = 0; month < 12; month++)
                foreach (string name in new[] { names.AbbreviatedMonthGenitiveNames[month], names.AbbreviatedMonthNames[month] }.Distinct())
                    date = Regex.Replace(date, @"(?<!\p{L})" + Regex.Escape(name) + @"(?!\p{L})", english[month], RegexOptions.IgnoreCase);
            return date;
        }
    }
}
