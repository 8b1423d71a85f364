// Stands in for the Unity engine: UnityEngine.EventSystems.AxisEventData, a move (arrow keys, stick) sent to the selected object.
namespace UnityEngine.EventSystems
{
	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public Vector2 moveVector { get; set; }

		public MoveDirection moveDir { get; set; }
	}
}
