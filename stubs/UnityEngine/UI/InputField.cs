// Stands in for the Unity engine: UnityEngine.UI.InputField, an editable text (no keyboard here: text is set by code).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		private string textValue = string.Empty;
		private bool focused;

		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

		public Text textComponent { get; set; }

		public Graphic placeholder { get; set; }

		public int characterLimit { get; set; }

		public bool isFocused => focused;

		// The text, cut to the character limit; listeners hear each change.
		public string text
		{
			get { return textValue; }
			set
			{
				string newText = value ?? string.Empty;
				if (characterLimit > 0 && newText.Length > characterLimit)
				{
					newText = newText.Substring(0, characterLimit);
				}
				if (textValue == newText)
				{
					return;
				}
				textValue = newText;
				if (textComponent != null)
				{
					textComponent.text = newText;
				}
				onValueChanged.Invoke(newText);
			}
		}

		public void ActivateInputField() => focused = IsActive() && IsInteractable();

		public void DeactivateInputField()
		{
			if (focused)
			{
				focused = false;
				onEndEdit.Invoke(textValue);
			}
		}

		public override void OnDeselect(BaseEventData eventData) => DeactivateInputField();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				ActivateInputField();
			}
		}

		/// <summary>
		/// Submit ends editing in this stub; Unity's InputField instead starts editing when the
		/// field is not focused.
		/// </summary>
		public virtual void OnSubmit(BaseEventData eventData) => DeactivateInputField();
	}
}
