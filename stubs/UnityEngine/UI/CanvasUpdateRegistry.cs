// Stands in for the Unity engine: UnityEngine.UI.CanvasUpdateRegistry, the canvas rebuild queue. The stand-in runs
// no deferred layout rebuild pass (layouts apply when they are set), so no layout is ever being rebuilt when asked.
namespace UnityEngine.UI
{
	public class CanvasUpdateRegistry
	{
		public static bool IsRebuildingLayout()
		{
			return false;
		}
	}
}
