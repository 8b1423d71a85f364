// Stands in for the Unity engine: UnityEngine.Motion, the base of animation assets.
namespace UnityEngine
{
	public class Motion : Object
	{
	}
}
