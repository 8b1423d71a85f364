// Stands in for the Unity engine: UnityEngine.Texture3D, a volume texture (colour pixels in memory).
namespace UnityEngine
{
	public class Texture3D : Texture
	{
		private Color[] pixels;

		public Texture3D(int width, int height, int depth, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			pixels = new Color[width * height * depth];
		}

		public int depth { get; private set; }

		public void SetPixels(Color[] colors) => System.Array.Copy(colors, pixels, System.Math.Min(colors.Length, pixels.Length));

		public void Apply()
		{
		}
	}
}
