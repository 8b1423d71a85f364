// Stands in for the Unity engine: UnityEngine.EventSystems.IPointerEnterHandler, a component that receives the pointer entering it.
namespace UnityEngine.EventSystems
{
	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}
}
