// Stands in for the Unity engine: UnityEngine.AssetBundle, a packed file of assets. No bundle format is read here, so loading a
// bundle gives null, as Unity does for a file that holds no bundle; the members below serve a bundle that was loaded.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		private AssetBundle()
		{
		}

		public static AssetBundle LoadFromFile(string path) => null;

		public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(LoadFromFile(path));

		public static AssetBundle LoadFromStream(System.IO.Stream stream) => null;

		public string[] GetAllAssetNames() => new string[0];

		public string[] GetAllScenePaths() => new string[0];

		public Object LoadAsset(string name, System.Type type) => null;

		public T LoadAsset<T>(string name) where T : Object => null;

		public T[] LoadAllAssets<T>() where T : Object => new T[0];

		public AssetBundleRequest LoadAssetAsync(string name, System.Type type) => new AssetBundleRequest(LoadAsset(name, type));

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest(LoadAsset<T>(name));

		public void Unload(bool unloadAllLoadedObjects) => IsDestroyed = true;
	}
}
