// Stands in for the Unity engine: UnityEngine.RectTransformUtility, converts between screen points and rect or world points.
namespace UnityEngine
{
	public sealed class RectTransformUtility
	{
		// Without a camera (an overlay canvas) world and screen points are the same.
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);

		// Where the screen point falls in the rect's local space, on the rect's plane; false when the view ray runs along the plane.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 origin;
			Vector3 direction;
			if (cam == null)
			{
				origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
				direction = Vector3.forward;
			}
			else
			{
				Ray ray = cam.ScreenPointToRay(screenPoint);
				origin = ray.origin;
				direction = ray.direction;
			}
			Vector3 normal = rect.rotation * Vector3.back;
			float denominator = Vector3.Dot(direction, normal);
			if (Mathf.Abs(denominator) < 1E-06f)
			{
				return false;
			}
			float distance = Vector3.Dot(rect.position - origin, normal) / denominator;
			localPoint = rect.InverseTransformPoint(origin + direction * distance);
			return true;
		}
	}
}
