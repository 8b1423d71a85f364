// Stands in for the Unity engine: UnityEngine.EventSystems.PhysicsRaycaster, pointer rays against 3D colliders (no physics here).
namespace UnityEngine.EventSystems
{
	/// <summary>
	/// This stub inherits the empty Raycast and hits nothing, unlike Unity, which casts against
	/// colliders.
	/// </summary>
	public class PhysicsRaycaster : BaseRaycaster
	{
		public LayerMask eventMask { get; set; } = -1;
	}
}
