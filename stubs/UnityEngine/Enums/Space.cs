// Stands in for the Unity engine: UnityEngine.Space, the coordinate space of a transform operation.
namespace UnityEngine
{
	public enum Space
	{
		World,
		Self,
	}
}
