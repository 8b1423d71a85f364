// Stands in for the Unity engine: UnityEngine.EventSystems.IEndDragHandler, a component that receives the end of a drag.
namespace UnityEngine.EventSystems
{
	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
