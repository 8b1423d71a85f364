/*
 * Float 2D point whose lowercase fields are serialized by Json.NET, while the [JsonIgnore]
 * uppercase getters stay out of the JSON. Converting from Vector2 or Vector3 must be explicit and
 * drops z. Converting to Vector2 is implicit, and ToVector3 sets z to 0.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Melvezo
{
	public struct PointF
	{
		public float x;
		public float y;

		public PointF(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		[JsonIgnore] public float X { get { return x; } }
		[JsonIgnore] public float Y { get { return y; } }

		public Vector2 ToVector2()
		{
			return new Vector2(x, y);
		}

		public Vector3 ToVector3()
		{
			return new Vector3(x, y, 0f);
		}

		public static explicit operator PointF(Vector2 v)
		{
			return new PointF(v.x, v.y);
		}

		public static explicit operator PointF(Vector3 v)
		{
			return new PointF(v.x, v.y);
		}

		public static implicit operator Vector2(PointF p)
		{
			return p.ToVector2();
		}
	}
}
