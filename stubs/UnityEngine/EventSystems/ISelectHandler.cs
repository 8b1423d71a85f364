// Stands in for the Unity engine: UnityEngine.EventSystems.ISelectHandler, a component that receives selection.
namespace UnityEngine.EventSystems
{
	public interface ISelectHandler : IEventSystemHandler
	{
		void OnSelect(BaseEventData eventData);
	}
}
