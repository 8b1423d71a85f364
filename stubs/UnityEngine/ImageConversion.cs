// Stands in for the Unity engine: UnityEngine.ImageConversion, image file bytes to and from textures.
namespace UnityEngine
{
	public static class ImageConversion
	{
		public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable) => tex.LoadImage(data, markNonReadable);
	}
}
