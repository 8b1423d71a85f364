/*
 * Keeps recent log entries in memory: Register adds an instance with a default capacity of 200 to
 * the game logger, and each log call appends an entry holding the message, trace, level and
 * timestamp, while the source and channel are dropped.
 */
using System;


namespace Melvezo
{
	public class StorageLogOutput : Logger.IOutput
	{
		public struct LogEntry
		{
			public string Log;
			public string Stacktrace;
			public LogLevel Level;

			public DateTime Timestamp;
		}

		public readonly int Capacity;

		public Lines<LogEntry> Entries;

		public StorageLogOutput(int capacity_)
		{
			this.Capacity = capacity_;

			this.Entries = new Lines<LogEntry>(capacity_);
		}

		public static StorageLogOutput Register(int capacity=200)
		{
			var output = new StorageLogOutput(capacity);
            GameSystem.Logger.AddOutput(output);
            return output;
		}

		public void Log(LogSource source, LogLevel level, DateTime ts, object channel, string message, string stacktrace)
		{
			var entry = new LogEntry();
			entry.Log = message;
			entry.Stacktrace = stacktrace;
			entry.Level = level;
			entry.Timestamp = ts;

			this.Entries.Append(entry);
		}

		public void LogException(LogSource source, DateTime ts, object channel, System.Exception e)
		{
			var entry = new LogEntry();
			entry.Log = e.Message;
			entry.Stacktrace = e.StackTrace;
			// Exceptions carry no level of their own, so they are stored as Critical along with
			// the exception's message and stack trace.
			entry.Level = LogLevel.Critical;
			entry.Timestamp = ts;

			this.Entries.Append(entry);
		}

		public void Cleanup()
		{
			this.Entries.Clear();
		}
	}
}
