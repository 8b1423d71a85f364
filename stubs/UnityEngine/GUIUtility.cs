// Stands in for the Unity engine: UnityEngine.GUIUtility; the clipboard is held in memory.
namespace UnityEngine
{
	public class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}
}
