/*
 * Bakes gradients into 256 by 1 textures and keeps them in a static cache.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxmeZa
{
	public static class GradientEx
	{
		private const int TextureWidth = 256;

		private static readonly Dictionary<(Gradient, bool), Texture2D> textures = new Dictionary<(Gradient, bool), Texture2D>();

		/// <summary>
		/// 그라디언트를 가로 한 줄 텍스처로 구워 돌려줍니다. 같은 그라디언트로 만든 텍스처가 살아 있으면 그것을 씁니다.
		/// </summary>
		public static Texture2D CreateOrFindTexture(this Gradient gradient, bool linear = false)
		{
			Texture2D texture;
			// A cached texture that Unity has destroyed compares equal to null, so it is baked
			// again.
			if (textures.TryGetValue((gradient, linear), out texture) && texture != null)
			{
				return texture;
			}

			texture = new Texture2D(TextureWidth, 1, TextureFormat.RGBA32, false, linear);
			texture.wrapMode = TextureWrapMode.Clamp;
			for (int x = 0; x < TextureWidth; ++x)
			{
				// x / 255 runs from 0 at the left pixel to 1 at the right, sampling both ends.
				texture.SetPixel(x, 0, gradient.Evaluate(x / (float)(TextureWidth - 1)));
			}
			texture.Apply();

			textures[(gradient, linear)] = texture;
			return texture;
		}
	}
}
