// Stands in for the Unity engine: UnityEngine.TouchScreenKeyboard, the on-screen keyboard; there is none, so it is never shown.
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		public static bool visible => false;
		public static Rect area => new Rect(0f, 0f, 0f, 0f);
	}
}
