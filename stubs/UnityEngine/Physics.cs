// Stands in for the Unity engine: UnityEngine.Physics. No physics world runs here: a ray is tested against the enabled
// box colliders of the active objects in the scene, each box placed by its object's transform.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Physics
	{
		// The colliders the ray hits within maxDistance, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			var hits = new List<RaycastHit>();
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (box.enabled && Enter(ray, box, out float distance) && distance <= maxDistance)
				{
					hits.Add(new RaycastHit { collider = box, point = ray.GetPoint(distance) });
				}
			}
			return hits.OrderBy(hit => Vector3.Distance(ray.origin, hit.point)).ToArray();
		}

		public static bool Raycast(Ray ray, float maxDistance) => RaycastAll(ray, maxDistance).Length > 0;

		// Where the ray enters the box, worked out in the box's own space (a distance along the ray is the same there).
		private static bool Enter(Ray ray, BoxCollider box, out float distance)
		{
			Vector3 origin = box.transform.InverseTransformPoint(ray.origin);
			Vector3 direction = box.transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
			Vector3 min = box.center - box.size * 0.5f, max = box.center + box.size * 0.5f;
			float near = 0f, far = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (direction[i] == 0f)
				{
					far = origin[i] < min[i] || origin[i] > max[i] ? -1f : far;
					continue;
				}
				float a = (min[i] - origin[i]) / direction[i], b = (max[i] - origin[i]) / direction[i];
				near = Mathf.Max(near, Mathf.Min(a, b));
				far = Mathf.Min(far, Mathf.Max(a, b));
			}
			distance = near;
			return near <= far;
		}
	}
}
