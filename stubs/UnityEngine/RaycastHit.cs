// Stands in for the Unity engine: UnityEngine.RaycastHit, where a physics ray hit a collider.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }

		public Vector3 point { get; internal set; }

		public Transform transform => collider != null ? collider.transform : null;
	}
}
