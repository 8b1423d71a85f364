// Stands in for the Unity engine: UnityEngine.AssetBundleRequest, an asset load from a bundle finished on the next frame.
namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object loaded) : base(() => { })
		{
			asset = loaded;
		}

		public Object asset { get; }
	}
}
