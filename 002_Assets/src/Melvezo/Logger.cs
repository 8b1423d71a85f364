/*
 * Sends each log entry to every registered output and also echoes it to the Unity console, while a
 * Unity log callback passes Unity's own messages to the same outputs. Initialize subscribes that
 * callback; Cleanup unsubscribes it, calls Cleanup on each output and empties the list, so one
 * Logger's lifetime runs from Initialize to Cleanup. The writingToUnity flag links Log and
 * OnUnityLog so an entry is not delivered twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// 로그를 등록된 출력들(IOutput)로 보냅니다. 유니티 로그도 LogSource.Unity 로 받습니다.
	/// </summary>
	public class Logger
	{
		public interface IOutput
		{
			void Log(LogSource source, LogLevel level, DateTime ts, object channel, string message, string stacktrace);
			void LogException(LogSource source, DateTime ts, object channel, Exception e);
			void Cleanup();
		}

		private readonly List<IOutput> outputs = new List<IOutput>();

		// Log() 가 유니티 콘솔에 쓰는 동안에는 유니티 로그로 다시 받지 않습니다.
		private bool writingToUnity;

		public void Initialize()
		{
			Application.logMessageReceived += OnUnityLog;
		}

		public void Cleanup()
		{
			Application.logMessageReceived -= OnUnityLog;
			// Iterating a copy lets an output's Cleanup add or remove outputs without breaking the
			// loop.
			foreach (IOutput output in outputs.ToArray())
			{
				output.Cleanup();
			}
			outputs.Clear();
		}

		public void AddOutput(IOutput output)
		{
			// A second registration of the same output is ignored, so it never receives an entry
			// twice.
			if (!outputs.Contains(output))
			{
				outputs.Add(output);
			}
		}

		public bool RemoveOutput(IOutput output)
		{
			return outputs.Remove(output);
		}

		public T FindOutput<T>() where T : class, IOutput
		{
			// Outputs are checked in registration order, so the first one assignable to T wins.
			foreach (IOutput output in outputs)
			{
				var found = output as T;
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public void Log(LogSource source, LogLevel level, object channel, string message, string stacktrace)
		{
			// Every output gets the same timestamp for one entry.
			DateTime now = DateTime.Now;
			foreach (IOutput output in outputs.ToArray())
			{
				output.Log(source, level, now, channel, message, stacktrace);
			}

			writingToUnity = true;
			try
			{
				// With channel LogChannel.General and message "x" the console gets "[General] x";
				// Error, Critical and any other level fall to LogError.
				string text = channel != null ? "[" + channel + "] " + message : message;
				switch (level)
				{
					case LogLevel.Info:
						Debug.Log(text);
						break;
					case LogLevel.Warning:
						Debug.LogWarning(text);
						break;
					default:
						Debug.LogError(text);
						break;
				}
			}
			finally
			{
				// Resetting in finally keeps Unity logs flowing even if the console write throws.
				writingToUnity = false;
			}
		}

		public void Log(LogSource source, object channel, Exception e)
		{
			// The exception becomes an Error entry built from its Message and StackTrace.
			Log(source, LogLevel.Error, channel, e.Message, e.StackTrace);
		}

		public void LogError(object channel, string message)
		{
			Log(LogSource.DebugSystem, LogLevel.Error, channel, message, null);
		}

		private void OnUnityLog(string condition, string stackTrace, LogType type)
		{
			if (writingToUnity)
			{
				return;
			}

			DateTime now = DateTime.Now;
			foreach (IOutput output in outputs.ToArray())
			{
				// Unity-sourced entries carry no channel and are not echoed back to the console.
				output.Log(LogSource.Unity, ToLevel(type), now, null, condition, stackTrace);
			}
		}

		private static LogLevel ToLevel(LogType type)
		{
			// Exception maps to Critical; Error, Assert and any other type map to Error.
			switch (type)
			{
				case LogType.Log:
					return LogLevel.Info;
				case LogType.Warning:
					return LogLevel.Warning;
				case LogType.Exception:
					return LogLevel.Critical;
				default:
					return LogLevel.Error;
			}
		}
	}
}
