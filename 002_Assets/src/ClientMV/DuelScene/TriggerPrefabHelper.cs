/*
 * Geometry helpers for placing effects on the duel board. ProcessLaserEffect puts an effect
 * instance under a root, hands both endpoints to EffectLengthHelper, then places the instance at
 * the start point aimed at the end point. The other two methods work only in the XZ plane: one
 * turns a direction into a heading in degrees, and the other tests whether a second line crosses a
 * first segment. No method keeps state, so each result depends only on its arguments.
 */
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public static class TriggerPrefabHelper
	{
		public static void ProcessLaserEffect(Transform root, GameObject obj, Vector3 startPos, Vector3 endPos)
		{
			obj.transform.localScale = Vector3.one;
			obj.transform.SetParent(root);
			EffectLengthHelper.Process(obj, startPos, endPos);
			obj.transform.position = startPos;
			obj.transform.LookAt(endPos);
			var angle = obj.transform.localEulerAngles;
			// LookAt aims the forward axis at endPos. Adding 90 degrees to the X euler angle tips
			// the object a further quarter turn, so with no Z roll its local Y axis, not its
			// forward axis, lies along the start-to-end line.
			obj.transform.localEulerAngles = angle.OverrideX(angle.x + 90f);
		}

		public static float CalculateXZPlaneAngle(Vector3 startPos, Vector3 endPos)
		{
			startPos = startPos.OverrideY(0.0f);
			endPos = endPos.OverrideY(0.0f);
			Vector3 zDirection = new Vector3(0.0f, 0.0f, 1f);
			Vector3 normalizedDiffVector = (endPos - startPos).normalized;
			// Acos only yields 0 to 180 degrees, so the side is recovered from the cross product
			// below.
			float angleToZDirection = Mathf.Acos(Vector3.Dot(normalizedDiffVector, zDirection));
			float angleToZDirectionInDegrees = angleToZDirection * Mathf.Rad2Deg;
			Vector3 yDirection = Vector3.Cross(zDirection, normalizedDiffVector).normalized;

			// Crossing +Z with the flattened direction gives a y equal to the direction's x, so a
			// negative x maps to 360 minus the angle: (1,0,0) gives 90 and (-1,0,0) gives 270.
			// Equal points normalize to zero and give 90.
			if (yDirection.y < 0.0f) {
				angleToZDirectionInDegrees = 360.0f - angleToZDirectionInDegrees;
			}

			return angleToZDirectionInDegrees;
		}

		public static bool IsCreateXZPlaneCrossPoint(Vector3 start1, Vector3 end1, Vector3 start2, Vector3 end2)
		{
			Vector2 CreateLine(Vector3 p1, Vector3 p2)
			{
				// Lines are kept as slope and intercept of z = a*x + b, which is why vertical
				// segments are handled before CreateLine is reached.
				float a = (p2.z - p1.z)/(p2.x - p1.x);
				float b = -a * p1.x + p1.z;
				return new Vector2(a, b);
			}

			float? CrossPointX(Vector2 l1, Vector2 l2)
			{
				float d = (l1.x - l2.x);
				if (d.Approximately(0)) {
					return null;
				}
				// Solves a1*x + b1 = a2*x + b2. For example, (0,0)-(2,2) and (0,2)-(2,0) give the
				// lines (1,0) and (-1,2), so x = 1.
				return -(l1.y - l2.y)/d;
			}

			bool vertical1 = start1.x.Approximately(end1.x);
			bool vertical2 = start2.x.Approximately(end2.x);
			if (vertical1 && vertical2) {
				return false;
			}
			if (vertical2) {
				float x = start2.x;
				// Here the second line is vertical, and it counts as crossing when its x lies
				// strictly inside the first segment's x range. The second segment's z extent is
				// not checked.
				return Mathf.Min(start1.x, end1.x) < x && x < Mathf.Max(start1.x, end1.x);
			}
			if (vertical1) {
				var otherLine = CreateLine(start2, end2);
				float z = otherLine.x * start1.x + otherLine.y;
				return Mathf.Min(start1.z, end1.z) < z && z < Mathf.Max(start1.z, end1.z);
			}

			var line1 = CreateLine(start1, end1);
			var line2 = CreateLine(start2, end2);
			float? crossPointX = CrossPointX(line1, line2);
			if (crossPointX == null) {
				return false;
			}
			float minX = Mathf.Min(start1.x, end1.x);
			float maxX = Mathf.Max(start1.x, end1.x);
			// Only the first segment's x range bounds the result, and the comparisons are strict,
			// so a crossing exactly at an endpoint returns false.
			return minX < crossPointX && crossPointX < maxX;
		}
	}
}
