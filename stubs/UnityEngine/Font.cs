// Stands in for the Unity engine: UnityEngine.Font, a font asset.
namespace UnityEngine
{
	public class Font : Object
	{
	}
}
