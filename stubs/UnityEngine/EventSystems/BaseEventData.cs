// Stands in for the Unity engine: UnityEngine.EventSystems.BaseEventData, the data of a UI event.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		private readonly EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			this.eventSystem = eventSystem;
		}

		public bool used { get; private set; }

		public void Use() => used = true;

		public void Reset() => used = false;

		public GameObject selectedObject
		{
			get { return eventSystem != null ? eventSystem.currentSelectedGameObject : null; }
			set { eventSystem?.SetSelectedGameObject(value, this); }
		}
	}
}
