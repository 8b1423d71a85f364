// Stands in for the Unity engine: UnityEngine.Resources. The game's Resources folders are not part of this build: a prefab
// (GameObject) load gets a blank placeholder named after the path's last part, as the asset-bundle stand-in gives; every
// other load finds nothing and returns null, as Unity does for a path that holds no asset.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) => null;

		public static Object Load(string path, Type systemTypeInstance) => path == null ? null : Folder.TryGetValue(path, out var asset) && systemTypeInstance.IsInstanceOfType(asset) ? asset : systemTypeInstance == typeof(GameObject) ? new GameObject(path.Substring(path.LastIndexOf('/') + 1)) : null;

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Load<T>(path));

		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>();

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets() => new ResourceRequest(null);

		// The Resources folder's assets that the one driving the engine (host, tests) put there by path; a load finds them first.
		public static readonly System.Collections.Generic.Dictionary<string, Object> Folder = new System.Collections.Generic.Dictionary<string, Object>();
	}
}
