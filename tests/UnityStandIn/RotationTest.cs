using UnityEngine;
using Xunit;

namespace Tests.UnityStandIn
{
	[Collection("Engine")]
	public class RotationTest
	{
		private static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-4f, $"expected {expected:F4}, got {actual:F4}");

		// Unity turns Euler angles about Z, then X, then Y, and reads them back the same way; a child's world point goes
		// through its parents' rotations (the game places cards and effects this way).
		[Fact]
		public void EulerAnglesTurnZThenXThenYAndChildPointsFollowTheirParents()
		{
			// X's 90° turn sends forward to down, and the later Y turn leaves down alone.
			Near(Vector3.down, Quaternion.Euler(90f, 90f, 0f) * Vector3.forward);
			Near(Vector3.right, Quaternion.Euler(0f, 90f, 0f) * Vector3.forward);
			Near(new Vector3(30f, 45f, 60f), Quaternion.Euler(30f, 45f, 60f).eulerAngles);

			var parent = new GameObject("parent").transform;
			parent.localPosition = new Vector3(1f, 2f, 3f);
			parent.localRotation = Quaternion.Euler(0f, 90f, 0f);
			parent.localScale = new Vector3(2f, 2f, 2f);
			var child = new GameObject("child").transform;
			child.SetParent(parent);
			child.localPosition = Vector3.forward;
			// Forward scaled by 2 and turned 90° about Y is (2,0,0); adding the parent's (1,2,3)
			// gives (3,2,3).
			Near(new Vector3(3f, 2f, 3f), child.position);
			child.position = new Vector3(1f, 2f, 1f);
			Near(new Vector3(1f, 0f, 0f), child.localPosition);
		}
	}
}
