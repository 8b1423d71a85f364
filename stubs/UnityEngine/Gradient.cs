// Stands in for the Unity engine: UnityEngine.Gradient, colour and alpha keys blended over 0..1.
using System;

namespace UnityEngine
{
	[Serializable]
	public class Gradient
	{
		GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public GradientColorKey[] colorKeys { get => m_ColorKeys; set => SetKeys(value, m_AlphaKeys); }
		public GradientAlphaKey[] alphaKeys { get => m_AlphaKeys; set => SetKeys(m_ColorKeys, value); }

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			m_ColorKeys = (GradientColorKey[])colorKeys.Clone();
			m_AlphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
			Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time));
			Array.Sort(m_AlphaKeys, (a, b) => a.time.CompareTo(b.time));
		}

		/// <summary>
		/// With GradientMode.Fixed, Unity gives the colour of the first key at or after the time,
		/// with no blending; this stub's Evaluate does not.
		/// </summary>
		public Color Evaluate(float time)
		{
			var c = Blend(m_ColorKeys.Length, i => m_ColorKeys[i].time, i => (Vector4)m_ColorKeys[i].color, time);
			var a = Blend(m_AlphaKeys.Length, i => m_AlphaKeys[i].time, i => new Vector4(m_AlphaKeys[i].alpha, 0f, 0f, 0f), time);
			return new Color(c.x, c.y, c.z, a.x);
		}

		static Vector4 Blend(int count, Func<int, float> timeOf, Func<int, Vector4> valueOf, float time)
		{
			if (count == 0) return Vector4.one;
			if (time <= timeOf(0)) return valueOf(0);
			for (var i = 1; i < count; i++)
			{
				if (time <= timeOf(i))
				{
					var span = timeOf(i) - timeOf(i - 1);
					return Vector4.Lerp(valueOf(i - 1), valueOf(i), span > 0f ? (time - timeOf(i - 1)) / span : 1f);
				}
			}
			return valueOf(count - 1);
		}

		// How keys blend; kept for callers that copy or compare it (Evaluate blends either way).
		public GradientMode mode { get; set; }
	}
}
