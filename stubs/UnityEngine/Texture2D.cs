// Stands in for the Unity engine: UnityEngine.Texture2D, an image held as colour pixels in memory.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
			pixels = new Color[width * height];
		}

		public static Texture2D whiteTexture
		{
			get
			{
				var white = new Texture2D(4, 4);
				for (int i = 0; i < white.pixels.Length; i++)
				{
					white.pixels[i] = Color.white;
				}
				return white;
			}
		}

		public TextureFormat format { get; private set; }

		public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
			{
				pixels[y * width + x] = color;
			}
		}

		public Color[] GetPixels() => (Color[])pixels.Clone();

		// Mipmaps are not kept: every level reads the full image.
		public Color[] GetPixels(int miplevel) => GetPixels();

		public Color32[] GetPixels32() => System.Array.ConvertAll(pixels, c => (Color32)c);

		// The colour at (u, v) in 0..1, blended from the four nearest pixels.
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f;
			float y = v * height - 0.5f;
			int x0 = Mathf.FloorToInt(x);
			int y0 = Mathf.FloorToInt(y);
			float tx = x - x0;
			float ty = y - y0;
			Color bottom = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color top = Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Color.LerpUnclamped(bottom, top, ty);
		}

		public void SetPixels(Color[] colors) => System.Array.Copy(colors, pixels, System.Math.Min(colors.Length, pixels.Length));

		public void SetPixels(Color[] colors, int miplevel) => SetPixels(colors);

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			return true;
		}

		// Copies pixels from the active render target; nothing is rendered here, so the copied area turns clear.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					SetPixel(destX + x, destY + y, Color.clear);
				}
			}
		}

		// Takes the size of a PNG or JPEG image (its pixels are not decoded: they turn white); false when the bytes are neither.
		public bool LoadImage(byte[] data) => LoadImage(data, false);

		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || !TryReadImageSize(data, out int w, out int h))
			{
				return false;
			}
			Resize(w, h);
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = Color.white;
			}
			return true;
		}

		private static bool TryReadImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				// Walk the JPEG segments to a start-of-frame marker, which holds height then width.
				int i = 2;
				while (i + 9 < d.Length && d[i] == 0xFF)
				{
					byte marker = d[i + 1];
					int length = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + length;
				}
			}
			return false;
		}

		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			ReadPixels(source, destX, destY);
		}

		// linear: colour space of the pixels; kept in memory the same way.
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain)
		{
		}
	}
}
