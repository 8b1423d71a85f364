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
	}
}
