// Stands in for the Unity engine: UnityEngine.EventSystems.EventSystem, the current selection and pointer raycasts of the UI.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private GameObject selected;

		public static EventSystem current { get; set; }

		public GameObject currentSelectedGameObject => selected;

		public bool alreadySelecting { get; private set; }

		protected override void OnEnable()
		{
			current = this;
		}

		protected override void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
		}

		// The old selection gets OnDeselect, the new one OnSelect.
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (alreadySelecting || selected == this.selected)
			{
				return;
			}
			alreadySelecting = true;
			pointer = pointer ?? new BaseEventData(this);
			ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
			this.selected = selected;
			ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
			alreadySelecting = false;
		}

		public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, null);

		// Asks every active raycaster, nearest hit first.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			foreach (BaseRaycaster raycaster in FindObjectsOfType<BaseRaycaster>())
			{
				raycaster.Raycast(eventData, raycastResults);
			}
			raycastResults.Sort((a, b) => a.distance.CompareTo(b.distance));
		}

		public bool IsPointerOverGameObject() => false;

		public bool IsPointerOverGameObject(int pointerId) => false;

		// The input module on the event system's object.
		public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();
	}
}
