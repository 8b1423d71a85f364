/*
 * Helpers for Vector3: copies with one axis replaced, a near-equality test and a check that every
 * component is a finite number.
 */
using UnityEngine;

namespace Melvezo
{
	public static class Vector3ExtMethod
	{
		/// <summary>
		/// x 만 바꾼 벡터.
		/// </summary>
		public static Vector3 OverrideX(this Vector3 v, float x)
		{
			return new Vector3(x, v.y, v.z);
		}

		public static Vector3 OverrideY(this Vector3 v, float y)
		{
			return new Vector3(v.x, y, v.z);
		}

		public static Vector3 OverrideZ(this Vector3 v, float z)
		{
			return new Vector3(v.x, v.y, z);
		}

		public static bool Approximately(this Vector3 a, Vector3 b)
		{
			// Each axis goes through Mathf.Approximately on its own, so the tolerance follows each
			// component's size, not the vector's length.
			return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z);
		}

		/// <summary>
		/// NaN 이나 무한대가 없는지.
		/// </summary>
		public static bool IsValid(this Vector3 v)
		{
			return !float.IsNaN(v.x) && !float.IsNaN(v.y) && !float.IsNaN(v.z) && !float.IsInfinity(v.x) && !float.IsInfinity(v.y) && !float.IsInfinity(v.z);
		}
	}
}
