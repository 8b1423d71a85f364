// Stands in for the Unity engine: UnityEngine.EventSystems.IBeginDragHandler, a component that receives the start of a drag.
namespace UnityEngine.EventSystems
{
	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}
}
