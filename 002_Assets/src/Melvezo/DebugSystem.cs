/*
 * Static logging front end that forwards every call to GameSystem.Logger, tagged with
 * LogSource.DebugSystem and the level fixed by each method family (Info, Warning, Error,
 * Critical). Overloads without a channel pass Null.Value as the channel. Overloads with arguments
 * build the text with string.Format before forwarding, while single-string overloads pass the text
 * as is. LogException hands the exception itself to a separate Logger.Log overload, and
 * CrashScreenText forwards text to CrashScreen.Print.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;
using DebugFlag = System.Diagnostics.ConditionalAttribute;
using JetBrains.Annotations;
using System;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using Object = UnityEngine.Object;
using File = System.IO.File;
using Path = System.IO.Path;


namespace Melvezo
{
    public class CrashScreen
    {
        public static void Print(string text)
        {
        }
    }

	public class DebugSystem
    {
		// Category: Log
        
		public static void Log(string log)
		{
			// No string.Format runs here, so braces in the text are logged literally; Log("{0}")
			// prints {0} rather than throwing.
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Info, Null.Value, log, null);
		}
		public static void Log(string log, object p1)
		{
			// string.Format throws FormatException when the text refers to more arguments than
			// were given, e.g. Log("{0} {1}", x) fails before anything is logged.
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Info, Null.Value, string.Format(log, p1), null);
		}
		public static void Log(string log, object p1, object p2)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Info, Null.Value, string.Format(log, p1, p2), null);
		}
		/// <summary>
		/// Overload resolution prefers the fixed one- and two-argument versions, so this one is
		/// reached for three or more arguments or for an explicit array.
		/// </summary>
		public static void Log(string log, params object[] p)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Info, Null.Value, string.Format(log, p), null);
		}

        /// <summary>
        /// Calling with two string arguments, such as Log("a", "b"), fits both this overload and
        /// Log(string, object) equally well and does not compile; cast one argument to pick the
        /// overload.
        /// </summary>
        public static void Log(object channel, string log)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Info, channel, log, null);
		}      
		public static void Log(object channel, string log, object p1)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Info, channel, string.Format(log, p1), null);
		}
		public static void Log(object channel, string log, object p1, object p2)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Info, channel, string.Format(log, p1, p2), null);
		}
		public static void Log(object channel, string log, params object[] p)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Info, channel, string.Format(log, p), null);
		}


		/// <summary>
		/// The warning overloads mirror the Log overloads one for one and differ only in using
		/// LogLevel.Warning.
		/// </summary>
		public static void LogWarning(string log)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Warning, Null.Value, log, null);
		}
		public static void LogWarning(string log, object p1)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Warning, Null.Value, string.Format(log, p1), null);
		}
		public static void LogWarning(string log, object p1, object p2)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Warning, Null.Value, string.Format(log, p1, p2), null);
		}
		public static void LogWarning(string log, params object[] p)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Warning, Null.Value, string.Format(log, p), null);
		}

        public static void LogWarning(object channel, string log)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Warning, channel, log, null);
		}
		public static void LogWarning(object channel, string log, object p1)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Warning, channel, string.Format(log, p1), null);
		}
		public static void LogWarning(object channel, string log, object p1, object p2)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Warning, channel, string.Format(log, p1, p2), null);
		}
		public static void LogWarning(object channel, string log, params object[] p)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Warning, channel, string.Format(log, p), null);
		}


		/// <summary>
		/// LogError has no fixed one- or two-argument forms, so every formatted error goes through
		/// the params overload and allocates an argument array.
		/// </summary>
		public static void LogError(string log)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Error, Null.Value, log, null);
		}
		public static void LogError(string log, params object[] p)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Error, Null.Value, string.Format(log, p), null);
		}

		public static void LogError(object channel, string log)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Error, channel, log, null);
		}
		public static void LogError(object channel, string log, params object[] p)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Error, channel, string.Format(log, p), null);
		}


		/// <summary>
		/// The critical overloads mirror Log, using LogLevel.Critical.
		/// </summary>
		public static void LogCritical(string log)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Critical, Null.Value, log, null);
		}
		public static void LogCritical(string log, object p1)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Critical, Null.Value, string.Format(log, p1), null);
		}
		public static void LogCritical(string log, object p1, object p2)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Critical, Null.Value, string.Format(log, p1, p2), null);
		}
		public static void LogCritical(string log, params object[] p)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Critical, Null.Value, string.Format(log, p), null);
		}

        public static void LogCritical(object channel, string log)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Critical, channel, log, null);
		}
		public static void LogCritical(object channel, string log, object p1)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Critical, channel, string.Format(log, p1), null);
		}
		public static void LogCritical(object channel, string log, object p1, object p2)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Critical, channel, string.Format(log, p1, p2), null);
		}
		public static void LogCritical(object channel, string log, params object[] p)
		{
			GameSystem.Logger.Log(LogSource.DebugSystem, LogLevel.Critical, channel, string.Format(log, p), null);
		}


		public static void LogException(Exception e)
		{
			// No LogLevel is given here; the exception goes to the Logger overload that takes it
			// directly rather than as text.
			GameSystem.Logger.Log(LogSource.DebugSystem, Null.Value, e);
		}

		public static void LogException(object channel, Exception e)
		{
			// Same as above, but with a channel chosen by the caller instead of Null.Value.
			GameSystem.Logger.Log(LogSource.DebugSystem, channel, e);
		}


        public static void CrashScreenText(string text)
        {
            CrashScreen.Print(text);
        }

    }  // class DebugSystem
}
