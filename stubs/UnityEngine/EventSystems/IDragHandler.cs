// Stands in for the Unity engine: UnityEngine.EventSystems.IDragHandler, a component that receives each move of a drag.
namespace UnityEngine.EventSystems
{
	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}
}
