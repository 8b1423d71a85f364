using System.IO;

namespace Melvezo
{
	public static class PathEx
	{
		/// <summary>
		/// 두 경로를 '/' 로 잇습니다.
		/// </summary>
		public static string Combine(string path1, string path2)
		{
			if (string.IsNullOrEmpty(path1))
			{
				return path2;
			}
			if (string.IsNullOrEmpty(path2))
			{
				return path1;
			}
			return path1.TrimEnd('/', '\\') + "/" + path2.TrimStart('/', '\\');
		}

		/// <summary>
		/// 파일 경로의 폴더가 없으면 만듭니다.
		/// </summary>
		public static void AssurePath(string filePath)
		{
			AssureDirectory(Path.GetDirectoryName(filePath));
		}

		/// <summary>
		/// 폴더가 없으면 만듭니다.
		/// </summary>
		public static void AssureDirectory(string directoryPath)
		{
			if (!string.IsNullOrEmpty(directoryPath) && !Directory.Exists(directoryPath))
			{
				Directory.CreateDirectory(directoryPath);
			}
		}
	}
}
