// Stands in for the Unity engine: UnityEngine.AssetBundleManifest, the list of bundles and their dependencies (read from a bundle).
namespace UnityEngine
{
	public class AssetBundleManifest : Object
	{
		private AssetBundleManifest()
		{
		}

		public string[] GetAllAssetBundles() => new string[0];

		public string[] GetDirectDependencies(string assetBundleName) => new string[0];

		public string[] GetAllDependencies(string assetBundleName) => new string[0];
	}
}
