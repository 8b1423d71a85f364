// Stands in for the Unity engine: UnityEngine.GUI, the immediate-mode GUI drawn from OnGUI. Nothing is drawn:
// a window runs its contents function once per call, as Unity does for each GUI event, and a label draws nothing.
namespace UnityEngine
{
	public class GUI
	{
		public delegate void WindowFunction(int id);

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			func(id);
			return clientRect;
		}

		public static void Label(Rect position, string text)
		{
		}
	}
}
