// Stands in for the Unity engine: UnityEngine.EventSystems.IDropHandler, a component that receives a drop.
namespace UnityEngine.EventSystems
{
	public interface IDropHandler : IEventSystemHandler
	{
		void OnDrop(PointerEventData eventData);
	}
}
