/*
 * Writes an info line, a warning and a nested exception through Logging, then reads them back from
 * NursingWorkStation.Log.
 */
using System;
using System.IO;
using BRILEVIO.Log;
using Xunit;

namespace NursingWorkStation.Tests {
	public class LoggingTests {
		[Fact]
		public void WritesInfoWarnAndErrorsWithCallerAndInnerMessagesToTheLogFile() {
			Logging.Info("info {0}", "one");
			Logging.Warn("warn {0}", "two");
			Logging.Error(new Exception("outer", new InvalidOperationException("inner")));
			// Flushing makes the writes reach the file before it is read.
			NLog.LogManager.Flush();

			string[] lines = File.ReadAllLines("NursingWorkStation.Log");
			Assert.Contains(lines, l => l.Contains("|INFO|") && l.EndsWith("info one"));
			Assert.Contains(lines, l => l.Contains("|WARN|") && l.EndsWith("warn two"));
			// The expected line is where the Logging.Error call sits in this file, so it must
			// change whenever lines are added or removed above that call.
			Assert.Contains(lines, l => l.Contains("|ERROR|") && l.Contains("outer (" + nameof(WritesInfoWarnAndErrorsWithCallerAndInnerMessagesToTheLogFile) + ", line 12)"));
			Assert.Contains(lines, l => l.Contains("|ERROR|") && l.EndsWith("inner"));
		}
	}
}
