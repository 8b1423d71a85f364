// Stands in for the Unity engine: UnityEngine.AssetBundleCreateRequest, a bundle load finished on the next frame.
namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest(AssetBundle bundle) : base(() => { })
		{
			assetBundle = bundle;
		}

		public AssetBundle assetBundle { get; }
	}
}
