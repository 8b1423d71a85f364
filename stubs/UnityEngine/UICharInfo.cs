// Stands in for the Unity engine: UnityEngine.UICharInfo, where a laid-out character stands and how wide it is.
namespace UnityEngine
{
	public struct UICharInfo
	{
		public Vector2 cursorPos;
		public float charWidth;
	}
}
