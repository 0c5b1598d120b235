using System;
using System.Runtime.CompilerServices;
namespace BRILEVIO.Log {
	/// <summary>
	/// Only use this class to log all exceptions and messages.
	/// </summary>
	public static class Logging {
		private static readonly NLog.Logger Logger;

		/// <summary>
		/// Runs once before the first call into this class, so every method logs through the same
		/// configured logger.
		/// </summary>
		static Logging() {
			NLog.Config.LoggingConfiguration config = new NLog.Config.LoggingConfiguration();
			// Info and above go to the file. The relative name resolves against the process
			// working directory.
			config.LoggingRules.Add(new NLog.Config.LoggingRule("*", NLog.LogLevel.Info, new NLog.Targets.FileTarget() {
				FileName = "NursingWorkStation.Log"
			}));
			// Trace is the lowest level, so every message also reaches the debugger output.
			config.LoggingRules.Add(new NLog.Config.LoggingRule("*", NLog.LogLevel.Trace, new NLog.Targets.DebugTarget()));
			// Assigning the configuration replaces any rules NLog loaded from a config file.
			NLog.LogManager.Configuration = config;
			Logger = NLog.LogManager.GetLogger("Root");
		}

		/// <summary>
		/// Logs an exception at Error level.
		/// </summary>
		/// <param name="exception">Exception to log</param>
		public static void
		Fatal(Exception exception) {
			Logger.Error(exception.Message, exception);
		}

		/// <summary>
		/// Logs a message at Error level.
		/// </summary>
		/// <param name="format">Message with possibly format specifiers</param>
		/// <param name="args">Arguments to the format specifiers</param>
		public static void
		Error(string format, params object[] args) {
			Logger.Error(format, args);
		}

		/// <summary>
		/// Logs a message at Error level. Uses CallerMemberName and CallerLineNumber
		/// </summary>
		/// <param name="format">Message with possibly format specifiers</param>
		/// <param name="line">The line in the source code where this is called from</param>
		/// <param name="caller">The method where this is called from</param>
		/// <param name="args">Arguments to the format specifiers</param>
		public static void
		Error(string format, [CallerLineNumber]int line = 0, [CallerMemberName] string caller = "unknown", params object[] args) {
			// An int argument right after format binds to line, not to args. Args can only be
			// passed after line and caller are given.
			Logger.Error($"{format} ({caller}, line {line})", args);
		}

		/// <summary>
		/// Log an exception at Error. Also logs each inner exception.
		/// </summary>
		/// <param name="ex">Exception to log</param>
		/// <param name="line">The line in the source code where this is called from</param>
		/// <param name="caller">The method where this is called from</param>
		/// <param name="args">Arguments to the format specifiers</param>
		public static void
		Error(Exception ex, [CallerLineNumber]int line = 0, [CallerMemberName]string caller="unknown", params object[] args) {
			// The exception message is used as the format, so the same args apply to it and to
			// every inner message.
			Logger.Error($"{ex.Message} ({caller}, line {line})", args);
			Exception ie = ex.InnerException;
			// One entry per inner exception, outermost first, until the chain ends.
			while (ie != null) {
				Logger.Error(ie.Message, args);
				ie = ie.InnerException;
			}
		}

		/// <summary>
		/// Logs a message at Info level.
		/// </summary>
		/// <param name="format">Message with possibly format specifiers</param>
		/// <param name="args">Arguments to the format specifiers</param>
		public static void
		Info(string format, params object[] args) {
			Logger.Info(format, args);
		}

		/// <summary>
		/// Logs a message at Warning level.
		/// </summary>
		/// <param name="format">Message with possibly format specifiers</param>
		/// <param name="args">Arguments to the format specifiers</param>
		public static void
		Warn(string format, params object[] args) {
			Logger.Warn(format, args);
		}
	}
}
