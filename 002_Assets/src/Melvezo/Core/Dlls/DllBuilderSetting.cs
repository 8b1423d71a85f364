using System.Collections.Generic;

namespace Melvezo.Core.Dlls
{
	/// <summary>
	/// 실행 중에 다시 빌드할 DLL 의 설정: 소스 폴더들과 만들 DLL 의 경로. (RuntimeAssembly)
	/// </summary>
	public class DllBuilderSetting
	{
		public List<string> SourceFolders = new List<string>();

		public string OutputPath;

		public void AddSourceFolder(string folder)
		{
			if (!SourceFolders.Contains(folder))
			{
				SourceFolders.Add(folder);
			}
		}

		public void SetOutputPath(string path)
		{
			OutputPath = path;
		}
	}
}
