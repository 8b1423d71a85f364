<<<<<<< HEAD
// Stands in for the Unity engine: UnityEngine.AssetBundleRequest, an asset load from a bundle finished on the next frame.
=======
// Stands in for the Unity engine: UnityEngine.AssetBundleRequest, an asset load from a bundle, finished on the next frame.
>>>>>>> h13
namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
<<<<<<< HEAD
		internal AssetBundleRequest(Object loaded) : base(() => { })
		{
			asset = loaded;
		}

		public Object asset { get; }
=======
		internal AssetBundleRequest(Object loaded, Object[] all) : base(() => { })
		{
			asset = loaded;
			allAssets = all ?? (loaded != null ? new[] { loaded } : new Object[0]);
		}

		public Object asset { get; }

		public Object[] allAssets { get; }
>>>>>>> h13
	}
}
