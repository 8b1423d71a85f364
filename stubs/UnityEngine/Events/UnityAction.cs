// Stands in for the Unity engine: UnityEngine.Events.UnityAction, the listener delegates of UnityEvent.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
