using System.IO;

namespace Melvezo
{
	public static class PathEx
	{
		/// <summary>
		/// 두 경로를 '/' 로 잇습니다.
		/// </summary>
		public static string Combine(this string path1, string path2)
		{
			return UnityPath.Combine(path1, path2);
		}

		/// <summary>
		/// 파일 경로 path 의 폴더가 없으면 만듭니다.
		/// </summary>
		public static void AssurePath(this string path)
		{
			string directory = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(directory))
			{
				AssureDirectory(directory);
			}
		}

		/// <summary>
		/// 폴더가 없으면 만듭니다.
		/// </summary>
		public static void AssureDirectory(string directory)
		{
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
		}

		/// <summary>
		/// 폴더를 안의 파일째로 지웁니다. 없으면 아무 일도 없습니다.
		/// </summary>
		public static void DeleteDirectory(string directory)
		{
			if (Directory.Exists(directory))
			{
				Directory.Delete(directory, true);
			}
		}

		/// <summary>
		/// root 아래 아직 없는 파일 경로 "root/prefix0001ext" (번호는 1부터 빈 것).
		/// </summary>
		public static string AssureUniqueFilePath(this string root, string prefix, string extension)
		{
			for (int i = 1; ; ++i)
			{
				string path = Combine(root, string.Format("{0}{1:D4}{2}", prefix, i, extension));
				if (!File.Exists(path))
				{
					return path;
				}
			}
		}
	}
}
