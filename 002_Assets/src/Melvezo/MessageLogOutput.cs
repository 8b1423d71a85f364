/*
 * Turns logger output into messages sent through GameSystem.Dispatch, so log lines and exceptions
 * reach receivers like any other message. Register creates one and adds it to the game logger, and
 * each call fills one of two reused message objects and dispatches it at once.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;




namespace Melvezo
{
	public class MessageLogOutput : Logger.IOutput
	{
		[Serializable]
		public class Log : MessageBase
		{
			public LogSource Source;

			public LogLevel Level;

			public DateTime Timestamp;

			public string Channel;

			public string Message;

			public string StackTrace;
		}

		[Serializable]
		public class Exception : MessageBase
		{
			public LogSource Source;

			public DateTime Timestamp;

			public string Channel;

			public string Message;

			public string StackTrace;
		}


		private Dictionary<object, string> channelToString = new Dictionary<object, string>();
		/// <summary>
		/// These instances are reused for every call, so a receiver that keeps a reference sees its
		/// fields overwritten by the next log.
		/// </summary>
		private Log logMsg = new Log();
		private Exception exceptionMsg = new Exception();

		public MessageLogOutput()
		{
			// Seeding Null.Value gives that channel an empty name without calling its ToString.
			this.channelToString.Add(Null.Value, string.Empty);
		}

		public static MessageLogOutput Register()
		{
			var output = new MessageLogOutput();
            GameSystem.Logger.AddOutput(output);
            return output;
		}

		void Logger.IOutput.Log(LogSource source, LogLevel level, DateTime ts, object channel, string message, string stacktrace)
		{
			this.logMsg.Source = source;
			this.logMsg.Level = level;
			this.logMsg.Timestamp = ts;
			this.logMsg.Channel = this.ToChannelString(channel);
			this.logMsg.Message = message;
			this.logMsg.StackTrace = stacktrace ?? this.GetStackTrace();
            GameSystem.Dispatch(this.logMsg, null);
		}

		public void LogException(LogSource source, DateTime ts, object channel, System.Exception e)
		{
			this.exceptionMsg.Source = source;
			this.exceptionMsg.Timestamp = ts;
			this.exceptionMsg.Channel = this.ToChannelString(channel);
			this.exceptionMsg.Message = e.Message;
			this.exceptionMsg.StackTrace = e.StackTrace;
            GameSystem.Dispatch(this.exceptionMsg, null);
		}

		public void Cleanup()
		{
		}

		/// <summary>
		/// Each channel object is turned into a string once and the result reused afterwards.
		/// </summary>
		private string ToChannelString(object channel)
		{
			var str = this.channelToString.GetOrDefault(channel);
			if (str == null)
			{
				str = channel.ToString();
				this.channelToString.Add(channel, str);
			}
			return str;
		}

		private string GetStackTrace()
		{
			var trace = new StackTrace();
			var str = trace.ToString();

			{
				// When no trace was passed in, the captured one is cut to start after the first
				// line mentioning UnityEngine.Debug.Log, or else Melvezo.DebugSystem., so it
				// begins at the logging code; if neither is found, or that line ends the text, the
				// whole trace is kept.
				var start = str.IndexOf("at UnityEngine.Debug.Log");
				if (start == -1)
				{
					start = str.IndexOf("at Melvezo.DebugSystem.");
				}
				if (start != -1)
				{
					start = str.IndexOf('\n', start);
					if (start != -1 && (start + 1) < str.Length)
					{
						str = str.Substring(start + 1);
					}
				}
			}

			return str;
		}
	}
}
