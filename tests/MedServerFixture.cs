using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BRILEVIO.Data.Model;
using Xunit;

namespace NursingWorkStation.Tests {
	/// <summary>
	/// Starts the MedServer stand-in (stubs/medserver) once for all database tests, loads the tests' own
	/// rows from tests/data/*.sql in name order, and points Facility at it before DBInfo is first touched.
	/// </summary>
	public sealed class MedServerFixture : IDisposable {
		public static readonly string Root = FindRoot();
		public static string Port { get; private set; }

		public MedServerFixture() {
			Port = Run("bash", Quote(Path.Combine(Root, "stubs", "medserver", "start"))).Trim().Split('\n').Last();
			foreach (string file in Directory.GetFiles(Path.Combine(Root, "tests", "data"), "*.sql").OrderBy(f => f))
				Psql("-f " + Quote(file));
			Facility.Instance.ConnectionProtocol = "TCP";
			Facility.Instance.DBServer = "127.0.0.1";
			Facility.Instance.DBPort = Port;
			Facility.Instance.Database_SID = "trac";
			BRILEVIONode.Instance.ComputerName = "NWSTEST";
		}

		/// <summary>Runs SQL on the stand-in and returns psql's unaligned output (one row a line, columns split by |).</summary>
		public static string Sql(string sql) {
			return Psql("-tA -c " + Quote(sql)).Trim();
		}

		public void Dispose() {
			Run("bash", Quote(Path.Combine(Root, "stubs", "medserver", "stop")) + " " + Port);
		}

		private static string Psql(string args) {
			return Run("psql", "-X -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p " + Port + " -U awsuser -d trac " + args);
		}

		private static string Quote(string s) {
			return "'" + s.Replace("'", "'\\''") + "'";
		}

		private static string Run(string file, string args) {
			var info = new ProcessStartInfo("/bin/sh", "-c " + Quote(file + " " + args)) {
				UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
			};
			using (Process p = Process.Start(info)) {
				string output = p.StandardOutput.ReadToEnd();
				string error = p.StandardError.ReadToEnd();
				p.WaitForExit();
				if (p.ExitCode != 0)
					throw new InvalidOperationException(file + " failed: " + error);
				return output;
			}
		}

		private static string FindRoot() {
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "NursingWorkStation.sln")))
				dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
			return dir;
		}
	}

	[CollectionDefinition("MedServer")]
	public class MedServerCollection : ICollectionFixture<MedServerFixture> {
	}
}
