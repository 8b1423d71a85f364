// Stands in for the Unity engine: UnityEngine.AssetBundleRequest, an asset load from a bundle finished on the next frame.
namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object loaded) : this(loaded, loaded != null ? new[] { loaded } : new Object[0])
		{
		}

		internal AssetBundleRequest(Object loaded, Object[] all) : base(() => { })
		{
			asset = loaded;
			allAssets = all;
		}

		public Object asset { get; }

		public Object[] allAssets { get; }
	}
}
