// Stands in for the Unity engine: UnityEngine.Resources. The game's Resources folders are not part of this build, so every
// load finds nothing and returns null, as Unity does for a path that holds no asset.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) => null;

		public static Object Load(string path, Type systemTypeInstance) => null;

		public static T Load<T>(string path) where T : Object => null;

		public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Load<T>(path));

		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>();

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets() => new ResourceRequest(null);
	}
}
