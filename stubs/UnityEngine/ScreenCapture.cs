// Stands in for the Unity engine: UnityEngine.ScreenCapture, screenshots of the game view. Nothing is rendered here,
// so a screenshot is a clear image of the screen's size.
namespace UnityEngine
{
	public static class ScreenCapture
	{
		public static Texture2D CaptureScreenshotAsTexture()
		{
			var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
			texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			return texture;
		}

		// Writes the screenshot to the file (an image file holding its size, as EncodeToJPG writes).
		public static void CaptureScreenshot(string filename)
		{
			System.IO.File.WriteAllBytes(filename, CaptureScreenshotAsTexture().EncodeToJPG());
		}
	}
}
