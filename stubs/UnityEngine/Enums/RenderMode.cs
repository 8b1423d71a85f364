// Stands in for the Unity engine: UnityEngine.RenderMode, how a Canvas is drawn.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace,
	}
}
