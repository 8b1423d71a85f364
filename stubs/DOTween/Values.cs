// Stands in for DOTween's value plugins: how each kind of value moves between a start and an end (unclamped).
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    internal static class Values
    {
        public static float Lerp(float a, float b, float t, FloatOptions o)
        {
            float v = a + (b - a) * t;
            return o.snapping ? (float)Math.Round(v) : v;
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t, VectorOptions o)
        {
            var v = new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
            if (o.snapping) { v.x = (float)Math.Round(v.x); v.y = (float)Math.Round(v.y); }
            return v;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t, VectorOptions o)
        {
            var v = new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
            if (o.snapping) { v.x = (float)Math.Round(v.x); v.y = (float)Math.Round(v.y); v.z = (float)Math.Round(v.z); }
            return v;
        }

        public static Color Lerp(Color a, Color b, float t, NoOptions o)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color Add(Color a, Color b)
        {
            return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t, NoOptions o)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            float sign = 1f;
            if (dot < 0f) { dot = -dot; sign = -1f; }
            float wa, wb;
            if (dot > 0.9995f)
            {
                wa = 1f - t;
                wb = t;
            }
            else
            {
                double theta = Math.Acos(dot);
                double sin = Math.Sin(theta);
                wa = (float)(Math.Sin((1 - t) * theta) / sin);
                wb = (float)(Math.Sin(t * theta) / sin);
            }
            wb *= sign;
            float x = a.x * wa + b.x * wb, y = a.y * wa + b.y * wb, z = a.z * wa + b.z * wb, w = a.w * wa + b.w * wb;
            float len = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
            if (len > 0f) { x /= len; y /= len; z /= len; w /= len; }
            return new Quaternion(x, y, z, w);
        }

        // Euler angles that reach the end by the shortest turn on each axis.
        public static Vector3 ShortestEulerEnd(Vector3 from, Vector3 to)
        {
            return new Vector3(from.x + Delta(from.x, to.x), from.y + Delta(from.y, to.y), from.z + Delta(from.z, to.z));
        }

        static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }

        /// <summary>
        /// richTextEnabled and scrambleMode are ignored: the part not yet reached keeps the old
        /// text, where DOTween with a scramble mode shows random characters and with rich text on
        /// keeps tags whole.
        /// </summary>
        public static string Text(string from, string to, float t, StringOptions o)
        {
            from = from ?? string.Empty;
            to = to ?? string.Empty;
            int shown = (int)Math.Round(to.Length * Math.Max(0f, Math.Min(1f, t)));
            if (shown >= to.Length) return to;
            // the new text overwrites the old one from the left
            return to.Substring(0, shown) + (from.Length > shown ? from.Substring(shown) : string.Empty);
        }
    }

    // The offsets of a shake: one random direction per vibration, shrinking to none at the end when fadeOut.
    internal sealed class Shaker
    {
        readonly Vector3 strength;
        readonly int steps;
        readonly bool ignoreZ;
        readonly bool fadeOut;
        readonly int seed = Environment.TickCount;

        public Shaker(Vector3 strength, float duration, int vibrato, bool ignoreZ, bool fadeOut)
        {
            this.strength = strength;
            steps = Math.Max(1, (int)Math.Round(vibrato * Math.Max(duration, 0.01f)));
            this.ignoreZ = ignoreZ;
            this.fadeOut = fadeOut;
        }

        /// <summary>
        /// Each step jumps straight to its offset in a fully random direction; DOTween moves
        /// smoothly between shake points and bounds each new direction by a randomness angle.
        /// </summary>
        public Vector3 At(Vector3 origin, Vector3 unused, float t, NoOptions o)
        {
            if (t >= 1f || t <= 0f) return origin;
            int step = (int)(t * steps);
            var random = new System.Random(seed + step * 7919);
            float x = (float)(random.NextDouble() * 2 - 1), y = (float)(random.NextDouble() * 2 - 1), z = ignoreZ ? 0f : (float)(random.NextDouble() * 2 - 1);
            float len = (float)Math.Sqrt(x * x + y * y + z * z);
            if (len > 0f) { x /= len; y /= len; z /= len; }
            float k = fadeOut ? 1f - t : 1f;
            return new Vector3(origin.x + x * strength.x * k, origin.y + y * strength.y * k, origin.z + z * strength.z * k);
        }
    }
}
