// Stands in for the Unity engine: UnityEngine.EventSystems.RaycastResult, what a pointer ray hit.
namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
		public BaseRaycaster module;
		public float distance;
		public Vector3 worldPosition;
		public Vector2 screenPosition;

		public bool isValid => module != null && gameObject != null;
	}
}
