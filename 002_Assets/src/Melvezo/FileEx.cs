/*
 * Wraps System.IO calls so that reading a missing file returns null instead of throwing, and
 * writing first creates the parent folder through CreateDirectoryOf.
 */
using System.IO;

namespace Melvezo
{
	public static class FileEx
	{
		/// <returns>파일이 없으면 null</returns>
		public static string[] ReadAllLines(string path)
		{
			return File.Exists(path) ? File.ReadAllLines(path) : null;
		}

		/// <returns>파일이 없으면 null</returns>
		public static string ReadAllText(this string path)
		{
			return File.Exists(path) ? File.ReadAllText(path) : null;
		}

		/// <summary>
		/// 없는 폴더를 만들고 씁니다.
		/// </summary>
		public static void WriteAllBytes(string path, byte[] bytes)
		{
			CreateDirectoryOf(path);
			File.WriteAllBytes(path, bytes);
		}

		/// <summary>
		/// 없는 폴더를 만들고 씁니다.
		/// </summary>
		public static void WriteAllText(string path, string contents)
		{
			CreateDirectoryOf(path);
			File.WriteAllText(path, contents);
		}

		public static void Delete(string path)
		{
			File.Delete(path);
		}

		private static void CreateDirectoryOf(string path)
		{
			string dir = Path.GetDirectoryName(path);
			// A bare file name such as "a.txt" has an empty directory name, so no folder is
			// created and the file is written relative to the current directory.
			if (!string.IsNullOrEmpty(dir))
			{
				Directory.CreateDirectory(dir);
			}
		}
	}
}
