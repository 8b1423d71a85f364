// Stands in for Moments (Moments.Encoder.GifFrame): one captured frame, its pixels bottom row first as Unity reads them.
using UnityEngine;

namespace Moments.Encoder
{
    public class GifFrame
    {
        public int Width;
        public int Height;
        public Color32[] Data;
    }
}
