// Stands in for the Unity engine: UnityEngine.UILineInfo, a laid-out line of text.
namespace UnityEngine
{
	public struct UILineInfo
	{
		public int startCharIdx;
		public int height;
		public float topY;
		public float leading;
	}
}
