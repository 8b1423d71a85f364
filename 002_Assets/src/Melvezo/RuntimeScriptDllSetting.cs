using Melvezo.Core.Dlls;

namespace Melvezo
{
	/// <summary> RuntimeScript를 사용하기 위해서 RuntimeAssembly의 설정을 도와주는 클래스 </summary>
	public class RuntimeScriptDllSetting : DllBuilderSetting
	{
		public RuntimeScriptDllSetting(string rtScriptPath)
		{
			var fullPath = UnityPath.AssetToFullPath(rtScriptPath);

			AddSourceFolder(fullPath);
			// The built dll goes into a ".Build" folder inside the source folder, e.g. <full
			// path>/.Build/RuntimeScript.dll.
			SetOutputPath(UnityPath.PlatformCombine(fullPath, ".Build/RuntimeScript.dll"));
		}
	}
}
