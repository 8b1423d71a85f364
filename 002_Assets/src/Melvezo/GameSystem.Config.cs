namespace Melvezo
{
	/// <summary>
	/// GameSystem 의 설정 부분.
	/// </summary>
	public static partial class GameSystem
	{
		public static Config Config { get; private set; }

		/// <summary>
		/// 설정 키가 true 인지. 없으면 false.
		/// </summary>
		public static bool IsConfigOn(string key)
		{
			return Config.GetBool(key, false);
		}

		public static bool IsConfigOn(string key, bool defaultValue)
		{
			return Config.GetBool(key, defaultValue);
		}

		static partial void InitializeParts()
		{
			Config = new Config();
			Config.LoadBuildConfig();
		}

		static partial void CleanupParts()
		{
			Config.Clear();
		}
	}
}
