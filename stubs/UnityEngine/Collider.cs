// Stands in for the Unity engine: UnityEngine.Collider, a 3D physics shape (no physics runs here).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
}
