// Stands in for the Unity engine: UnityEngine.ResourceRequest, an asset load finished on the next frame.
namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		internal ResourceRequest(Object loaded) : base(() => { })
		{
			asset = loaded;
		}

		public Object asset { get; }
	}
}
