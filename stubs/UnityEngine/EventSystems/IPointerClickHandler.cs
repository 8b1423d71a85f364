// Stands in for the Unity engine: UnityEngine.EventSystems.IPointerClickHandler, a component that receives a click.
namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}
