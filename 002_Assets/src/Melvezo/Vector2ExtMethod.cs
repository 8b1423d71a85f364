using UnityEngine;

namespace Melvezo
{
	public static class Vector2ExtMethod
	{
		/// <summary>
		/// x 만 바꾼 벡터.
		/// </summary>
		public static Vector2 OverrideX(this Vector2 v, float x)
		{
			return new Vector2(x, v.y);
		}

		public static Vector2 OverrideY(this Vector2 v, float y)
		{
			return new Vector2(v.x, y);
		}

		/// <summary>
		/// 2차원 외적 a.x * b.y - a.y * b.x (b 가 a 의 왼쪽이면 양수).
		/// </summary>
		public static float Cross(this Vector2 a, Vector2 b)
		{
			return a.x * b.y - a.y * b.x;
		}

		public static bool Approximately(this Vector2 a, Vector2 b)
		{
			return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y);
		}

		/// <summary>
		/// degrees 만큼 반시계 방향으로 돌린 벡터.
		/// </summary>
		public static Vector2 Rotate(this Vector2 v, float degrees)
		{
			float rad = degrees * Mathf.Deg2Rad;
			float cos = Mathf.Cos(rad);
			float sin = Mathf.Sin(rad);
			return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
		}
	}
}
