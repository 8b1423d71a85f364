// Stands in for the Unity engine: UnityEngine.EventSystems.IDeselectHandler, a component that receives deselection.
namespace UnityEngine.EventSystems
{
	public interface IDeselectHandler : IEventSystemHandler
	{
		void OnDeselect(BaseEventData eventData);
	}
}
