// Stands in for the Unity engine: UnityEngine.UI.Selectable, a UI control that can be interactable, pressed and selected.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		private bool interactableValue = true;

		public bool interactable
		{
			get { return interactableValue; }
			// Setting interactable here only stores the value; Unity's Selectable also updates its
			// transition state and deselects the control when it turns off.
			set { interactableValue = value; }
		}

		public Graphic targetGraphic { get; set; }

		public Image image
		{
			get { return targetGraphic as Image; }
			set { targetGraphic = value; }
		}

		protected bool isPointerInside { get; private set; }

		protected bool isPointerDown { get; private set; }

		protected override void Awake()
		{
			if (targetGraphic == null)
			{
				targetGraphic = GetComponent<Graphic>();
			}
		}

		// Interactable, and no CanvasGroup above it turns interaction off (up to one that ignores its parents).
		public virtual bool IsInteractable()
		{
			if (!interactableValue)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled)
				{
					if (!group.interactable)
					{
						return false;
					}
					if (group.ignoreParentGroups)
					{
						break;
					}
				}
			}
			return true;
		}

		public virtual void Select()
		{
			if (EventSystem.current != null && !EventSystem.current.alreadySelecting)
			{
				EventSystem.current.SetSelectedGameObject(gameObject);
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			if (IsInteractable())
			{
				Select();
			}
			isPointerDown = true;
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				isPointerDown = false;
			}
		}

		public virtual void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;

		public virtual void OnPointerExit(PointerEventData eventData) => isPointerInside = false;

		public virtual void OnSelect(BaseEventData eventData)
		{
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
		}
	}
}
