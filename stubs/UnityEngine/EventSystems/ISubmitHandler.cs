// Stands in for the Unity engine: UnityEngine.EventSystems.ISubmitHandler, a component that receives a submit.
namespace UnityEngine.EventSystems
{
	public interface ISubmitHandler : IEventSystemHandler
	{
		void OnSubmit(BaseEventData eventData);
	}
}
