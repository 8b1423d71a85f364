using System.IO;

namespace Melvezo
{
	/// <summary>
	/// 경로 합치기.
	/// </summary>
	public static class UnityPath
	{
		/// <summary>
		/// 플랫폼의 경로 구분자로 합칩니다.
		/// </summary>
		public static string PlatformCombine(string path1, string path2)
		{
			return Path.Combine(path1, path2).Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
		}

		/// <summary>
		/// '/' 로 합칩니다(에셋, 번들 안 경로).
		/// </summary>
		public static string Combine(string path1, string path2)
		{
			if (string.IsNullOrEmpty(path1))
				return path2;
			if (string.IsNullOrEmpty(path2))
				return path1;
			return path1.TrimEnd('/', '\\') + "/" + path2.TrimStart('/', '\\');
		}

		/// <summary>
		/// URL 을 '/' 로 합칩니다.
		/// </summary>
		public static string WebCombine(string url, string path)
		{
			return Combine(url, path).Replace('\\', '/');
		}
	}
}
