// Stands in for the Unity engine: UnityEngine.EventSystems.MoveDirection, the direction of a move event.
namespace UnityEngine.EventSystems
{
	public enum MoveDirection
	{
		Left,
		Up,
		Right,
		Down,
		None,
	}
}
