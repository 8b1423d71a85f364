// Stands in for the Unity engine: UnityEngine.HorizontalWrapMode, text wrapping.
namespace UnityEngine
{
	public enum HorizontalWrapMode
	{
		Wrap,
		Overflow,
	}
}
