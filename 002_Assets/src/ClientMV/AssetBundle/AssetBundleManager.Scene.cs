using Melvezo;

namespace ClientMV.AssetBundle
{
	// AssetBundleManager 의 씬 로드: 씬은 MVSceneLoadModule 이 비동기로 불러옵니다.
	// 빌드에 들어 있지 않은 씬은 번들("scene/씬이름")에 담겨 오며, 불러오기 전에 그 번들을 메모리에 올립니다.
	public static partial class AssetBundleManager
	{
		internal const string SceneBundlePrefix = "scene/";

		public static string BundleNameOfScene(string sceneName)
		{
			return SceneBundlePrefix + sceneName.ToLowerInvariant();
		}

		/// <summary>
		/// 씬을 불러옵니다. 다 불러오면 onCompleted(씬 이름, 성공 여부, 걸린 시간)를 부르고 MVSceneLoadModule.LoadCompleted 를 보냅니다.
		/// </summary>
		public static void LoadScene(string sceneName, System.Action<string, bool, float> onCompleted = null)
		{
			var bundleName = BundleNameOfScene(sceneName);
			if (Module != null && Module.IsAssetBundleExists(bundleName))
				Module.SettleAssetBundle(bundleName);

			GameSystem.FindModule<MVSceneLoadModule>().Load(sceneName, onCompleted: onCompleted);
		}

		/// <summary>
		/// 번들에서 불러온 씬을 떠난 뒤 그 씬의 번들을 메모리에서 내립니다.
		/// </summary>
		public static void UnsettleSceneBundle(string sceneName)
		{
			if (Module != null)
				Module.UnsettleAssetBundle(BundleNameOfScene(sceneName));
		}
	}
}
