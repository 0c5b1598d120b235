// Stand-in for ODP.NET's OracleConnection, written from this project's calls: reads the connect
// descriptor (HOST, PORT, SID, User Id, Password) and opens a PostgreSQL connection with Npgsql.
using System;
using System.Text.RegularExpressions;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleConnection : IDisposable
    {
        internal readonly NpgsqlConnection Npgsql;

        public OracleConnection(string connectionString)
        {
            var builder = new NpgsqlConnectionStringBuilder
            {
                Host = Part(connectionString, @"\bHOST\s*=\s*([^)\s]+)"),
                Port = int.Parse(Part(connectionString, @"\bPORT\s*=\s*(\d+)")),
                Database = Part(connectionString, @"\b(?:SID|SERVICE_NAME)\s*=\s*([^)\s]+)"),
                Username = Part(connectionString, @"\bUser Id\s*=\s*([^;]*)"),
                Password = Part(connectionString, @"\bPassword\s*=\s*([^;]*)"),
                Enlist = false
            };
            Npgsql = new NpgsqlConnection(builder.ConnectionString);
        }

        private static string Part(string connectionString, string pattern)
        {
            return Regex.Match(connectionString, pattern, RegexOptions.IgnoreCase).Groups[1].Value.Trim();
        }

        public void Open()
        {
            Npgsql.Open();
        }

        public OracleCommand CreateCommand()
        {
            return new OracleCommand { Connection = this };
        }

        public void Dispose()
        {
            Npgsql.Dispose();
        }
    }

    /// <summary>ODP.NET's adapter as this project uses it: a holder for an insert or update command.</summary>
    public sealed class OracleDataAdapter
    {
        public OracleCommand InsertCommand { get; set; }

        public OracleCommand UpdateCommand { get; set; }
    }
}
