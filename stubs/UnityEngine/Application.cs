// Stands in for the Unity engine: UnityEngine.Application, the running player; the host sets what the player settings would.
using System;
using System.IO;

namespace UnityEngine
{
	public partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static event Action quitting;

		// The player settings' product name; the host sets it.
		public static string productName { get; internal set; } = string.Empty;

		public static string companyName { get; internal set; } = string.Empty;

		public static string version { get; internal set; } = "1.0";

		public static string identifier { get; internal set; } = string.Empty;

		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;

		public static bool isPlaying { get; internal set; }

		public static bool isEditor => false;

		public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;

		public static bool isFocused => true;

		public static bool runInBackground { get; set; }

		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath => DataDirectory("persistent");

		public static string temporaryCachePath => DataDirectory("cache");

		public static string dataPath => DataDirectory("data");

		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

		// Set when Quit() was called; the host stops its frame loop.
		internal static bool QuitRequested;

		public static void Quit()
		{
			QuitRequested = true;
		}

		public static void Quit(int exitCode) => Quit();

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		internal static void SendLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

		internal static void SendQuitting() => quitting?.Invoke();

		private static string DataDirectory(string kind)
		{
			string path = Path.Combine(Path.GetTempPath(), "unity-standin", string.IsNullOrEmpty(productName) ? "player" : productName, kind);
			Directory.CreateDirectory(path);
			return path;
		}

		// the store that installed the program: none here
		public static string installerName => string.Empty;
	}
}
