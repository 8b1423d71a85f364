// Stands in for the Unity engine: UnityEngine.UI.Toggle, an on/off control; a click flips it, a ToggleGroup keeps one of its toggles on.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		private bool isOnValue;
		private ToggleGroup groupValue;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public Graphic graphic { get; set; }

		public ToggleGroup group
		{
			get { return groupValue; }
			set
			{
				groupValue?.UnregisterToggle(this);
				groupValue = value;
				if (groupValue != null && IsActive())
				{
					groupValue.RegisterToggle(this);
					if (isOnValue)
					{
						groupValue.NotifyToggleOn(this);
					}
				}
			}
		}

		public bool isOn
		{
			get { return isOnValue; }
			set { Set(value, true); }
		}

		public void SetIsOnWithoutNotify(bool value) => Set(value, false);

		protected override void OnEnable()
		{
			if (groupValue != null)
			{
				groupValue.RegisterToggle(this);
			}
		}

		protected override void OnDisable()
		{
			groupValue?.UnregisterToggle(this);
		}

		private void Set(bool value, bool sendCallback)
		{
			if (isOnValue == value)
			{
				return;
			}
			isOnValue = value;
			if (groupValue != null && IsActive())
			{
				if (isOnValue || (!groupValue.AnyTogglesOn() && !groupValue.allowSwitchOff))
				{
					isOnValue = true;
					groupValue.NotifyToggleOn(this, sendCallback);
				}
			}
			if (graphic != null)
			{
				// The graphic's alpha is set at once; Unity's Toggle can fade it over a short time
				// when its transition is set to fade.
				graphic.canvasRenderer.SetAlpha(isOnValue ? 1f : 0f);
			}
			if (sendCallback)
			{
				onValueChanged.Invoke(isOnValue);
			}
		}

		private void InternalToggle()
		{
			if (IsActive() && IsInteractable())
			{
				isOn = !isOn;
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				InternalToggle();
			}
		}

		public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
	}
}
