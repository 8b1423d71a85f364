// Stands in for the Unity engine: UnityEngine.EventSystems.IPointerExitHandler, a component that receives the pointer leaving it.
namespace UnityEngine.EventSystems
{
	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}
}
