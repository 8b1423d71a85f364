// Stands in for the Unity engine: UnityEngine.ImageConversion, image file bytes to and from textures.
namespace UnityEngine
{
	public static class ImageConversion
	{
		public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable) => tex.LoadImage(data, markNonReadable);

		// A JPEG holding the texture's size only (start-of-frame header; pixels are not encoded), which LoadImage reads back.
		public static byte[] EncodeToJPG(this Texture2D tex) => EncodeToJPG(tex, 75);

		public static byte[] EncodeToJPG(this Texture2D tex, int quality)
		{
			int w = tex.width, h = tex.height;
			return new byte[]
			{
				0xFF, 0xD8,
				0xFF, 0xC0, 0x00, 0x0B, 0x08, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 0x01, 0x01, 0x11, 0x00,
				0xFF, 0xD9,
			};
		}
	}
}
