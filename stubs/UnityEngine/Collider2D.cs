// Stands in for the Unity engine: UnityEngine.Collider2D, a 2D physics shape (no physics runs here).
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
	}
}
