// Stands in for the Unity engine: UnityEngine.FilterMode, texture filtering.
namespace UnityEngine
{
	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear,
	}
}
