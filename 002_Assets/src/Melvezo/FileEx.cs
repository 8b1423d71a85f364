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
	}
}
