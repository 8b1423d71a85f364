// Stands in for the Unity engine: UnityEngine.EventSystems.IPointerUpHandler, a component that receives the release of a press on it.
namespace UnityEngine.EventSystems
{
	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}
