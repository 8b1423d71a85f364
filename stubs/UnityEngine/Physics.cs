// Stands in for the Unity engine: UnityEngine.Physics; no physics world runs here, so rays hit nothing.
namespace UnityEngine
{
	public class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => new RaycastHit[0];

		public static bool Raycast(Ray ray, float maxDistance) => false;
	}
}
