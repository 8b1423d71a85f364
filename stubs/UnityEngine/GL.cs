// Stands in for the Unity engine: UnityEngine.GL, immediate-mode drawing; nothing is drawn.
namespace UnityEngine
{
	public sealed class GL
	{
		public const int TRIANGLE_STRIP = 5;

		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
		}

		public static void LoadOrtho()
		{
		}

		public static void LoadPixelMatrix(float left, float right, float bottom, float top)
		{
		}

		public static void PushMatrix()
		{
		}

		public static void PopMatrix()
		{
		}
	}
}
