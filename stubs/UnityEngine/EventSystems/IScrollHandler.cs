// Stands in for the Unity engine: UnityEngine.EventSystems.IScrollHandler, a component that receives a scroll.
namespace UnityEngine.EventSystems
{
	public interface IScrollHandler : IEventSystemHandler
	{
		void OnScroll(PointerEventData eventData);
	}
}
