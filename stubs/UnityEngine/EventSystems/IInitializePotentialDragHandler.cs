// Stands in for the Unity engine: UnityEngine.EventSystems.IInitializePotentialDragHandler, a component that receives the press that may start a drag.
namespace UnityEngine.EventSystems
{
	public interface IInitializePotentialDragHandler : IEventSystemHandler
	{
		void OnInitializePotentialDrag(PointerEventData eventData);
	}
}
