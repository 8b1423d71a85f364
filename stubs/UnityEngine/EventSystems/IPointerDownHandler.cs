// Stands in for the Unity engine: UnityEngine.EventSystems.IPointerDownHandler, a component that receives a press on it.
namespace UnityEngine.EventSystems
{
	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}
}
