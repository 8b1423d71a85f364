// Stands in for the Unity engine: UnityEngine.Screen, a fixed 1920x1080 display with no window.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
		public static float dpi => 96f;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		// the part of the screen no notch or rounded corner covers: the whole display here unless a test sets it.
		public static Rect safeArea { get; set; } = new Rect(0, 0, width, height);
	}
}
