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
		/// '/' 로 합칩니다.
		/// </summary>
		public static string Combine(string path1, string path2)
		{
			return Path.Combine(path1, path2).Replace('\\', '/');
		}

		/// <summary>
		/// Unity 경로(Resources, 번들 경로)로 합칩니다: 구분자는 '/'.
		/// </summary>
		public static string UnityCombine(string path1, string path2)
		{
			return Combine(path1, path2);
		}

		/// <summary>
		/// URL 을 '/' 하나로 잇습니다 ("http://a/" + "/b" = "http://a/b").
		/// </summary>
		public static string WebCombine(string url, string path)
		{
			if (string.IsNullOrEmpty(url))
			{
				return path;
			}
			if (string.IsNullOrEmpty(path))
			{
				return url;
			}
			return url.TrimEnd('/') + "/" + path.TrimStart('/');
		}

		/// <summary>
		/// 프로젝트 폴더 (Assets 폴더의 부모).
		/// </summary>
		public static string ProjectPathBase
		{
			get { return Path.GetDirectoryName(UnityEngine.Application.dataPath).Replace('\\', '/'); }
		}

		/// <summary>
		/// 쓰기 가능한 저장 폴더.
		/// </summary>
		public static string StoragePathBase
		{
			get { return UnityEngine.Application.persistentDataPath.Replace('\\', '/'); }
		}

		/// <summary>
		/// 프로젝트 기준 경로("Assets/...")의 전체 경로.
		/// </summary>
		public static string ProjectToFullPath(string projectPath)
		{
			return Combine(ProjectPathBase, projectPath);
		}

		/// <summary>
		/// 프로젝트 기준 경로 "Assets/.../Resources/Data/Table.txt" 를 Resources.Load 경로 "Data/Table" 로 바꿉니다.
		/// </summary>
		public static string ProjectToResourcePath(string projectPath)
		{
			string path = projectPath.Replace('\\', '/');
			const string RESOURCES = "Resources/";
			int index = path.LastIndexOf(RESOURCES, System.StringComparison.Ordinal);
			if (index >= 0)
			{
				path = path.Substring(index + RESOURCES.Length);
			}
			string extension = Path.GetExtension(path);
			return string.IsNullOrEmpty(extension) ? path : path.Substring(0, path.Length - extension.Length);
		}

		/// <summary>
		/// Assets 폴더 기준 경로의 전체 경로.
		/// </summary>
		public static string AssetToFullPath(string assetPath)
		{
			return Combine(UnityEngine.Application.dataPath, assetPath);
		}
	}
}
