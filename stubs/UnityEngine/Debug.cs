// Stands in for the Unity engine: UnityEngine.Debug; messages go to the console (and to Application.logMessageReceived).
using System;

namespace UnityEngine
{
	public partial class Debug
	{
		/// <summary>
		/// Always true in this stub; Unity gives true only in the Editor or a development build.
		/// </summary>
		public static bool isDebugBuild => true;

		public static void Log(object message) => Write(LogType.Log, message);

		/// <summary>
		/// The context object is ignored here; Unity uses it to link the message to that object in
		/// the Editor console.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, message);

		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));

		public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args));

		public static void LogWarning(object message) => Write(LogType.Warning, message);

		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);

		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));

		public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));

		public static void LogError(object message) => Write(LogType.Error, message);

		public static void LogError(object message, Object context) => Write(LogType.Error, message);

		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));

		public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args));

		public static void LogException(Exception exception) => Write(LogType.Exception, exception);

		public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);

		public static void Assert(bool condition)
		{
			if (!condition)
			{
				Write(LogType.Assert, "Assertion failed");
			}
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
			{
				Write(LogType.Assert, message);
			}
		}

		public static void AssertFormat(bool condition, string format, params object[] args)
		{
			if (!condition)
			{
				Write(LogType.Assert, string.Format(format, args));
			}
		}

		/// <summary>
		/// Empty in this stub; Unity pauses the Editor.
		/// </summary>
		public static void Break()
		{
		}

		private static void Write(LogType type, object message)
		{
			string text = message?.ToString() ?? "Null";
			string stackTrace = message is Exception e ? e.StackTrace ?? string.Empty : string.Empty;
			if (type == LogType.Log)
			{
				Console.Out.WriteLine(text);
			}
			else
			{
				Console.Out.WriteLine(type + ": " + text);
			}
			Application.SendLog(text, stackTrace, type);
		}
	}
}
