/*
 * Rescales a texture into a new one by bilinear sampling.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Melvezo
{
    public class TextureEx
    {
        public static Texture2D Resize(Texture2D tex, int width, int height)
        {
            var outTex = new Texture2D(width, height, tex.format, 1 < tex.mipmapCount);
            var outPix = outTex.GetPixels(0);
            float u = 1.0f / (float)width;
            float v = 1.0f / (float)height;

            // Output pixel (x, y) samples the source at (x/width, y/height); for width 4, x = 0 to
            // 3 reads u = 0, 0.25, 0.5 and 0.75.
            for (int i = 0; i < outPix.Length; ++i)
            {
                int x = i % width;
                int y = i / width;
                outPix[i] = tex.GetPixelBilinear(u * x, v * y);
            }
            outTex.SetPixels(outPix, 0);
            outTex.Apply();

            return outTex;
        }
    }
}
