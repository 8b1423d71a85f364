/*
 * Mirrors a Selectable's interactable state, an optional Toggle's on state and pointer enter,
 * exit, down and up events onto a StatusSelector. Update polls the Selectable and Toggle each
 * frame and calls the selector only when a value differs from the copy cached on this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI
{
    /// <summary>
    /// 레이아웃 UI가 StatusSelector에 자동으로 연관되도록 만든 클래스
    /// </summary>
    internal partial class StatusSelectorButtonAssistant : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Runs when the component is added or reset in the editor and fills statusSelector only
        /// from the same GameObject.
        /// </summary>
        private void Reset()
        {
            if (GetComponent<StatusSelector>() != null)
            {
                statusSelector = GetComponent<StatusSelector>();
            }
        }

        private void Awake()
        {
            button = GetComponent<Selectable>();
            toggle = GetComponent<Toggle>();
        }

        public void ForceUpdate() => Update();

        private void Start()
        {
            // Without a Selectable the component ignores pointer events and skips the initial
            // interactable sync.
            if (button == null)
                return;

            UpdateInteractable();
        }

        private void Update()
        {
            if (button && interactable != button.interactable)
            {
                UpdateInteractable();
            }

            if (toggle && toggle.isOn != isOn)
            {
                UpdateToggle();
            }
        }


        public void OnPointerEnter(PointerEventData eventData)
        {
            if (button == null)
                return;

            if (!button.IsInteractable())
                return;

            // isPressed is set on pointer down, so re-entering with the pointer still held shows
            // Pressed instead of Highlighted.
            if (isPressed)
            {
                statusSelector.Set(Pressed);
            }
            else
            {
                statusSelector.Set(Highlighted);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (button == null)
                return;

            if (!button.IsInteractable())
                return;

            statusSelector.Set(Normal);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (button == null)
                return;

            if (!button.IsInteractable())
                return;

            // Releasing always returns to Normal, even while the pointer is still over the
            // control.
            isPressed = false;
            statusSelector.Set(Normal);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (button == null)
                return;

            if (!button.IsInteractable())
                return;

            isPressed = true;
            statusSelector.Set(Pressed);
        }

        private void UpdateInteractable()
        {
            interactable = button.interactable;
            if (interactable)
            {
                // Falls back to Normal when Set reports false for Enabled.
                if (!statusSelector.Set(Enabled))
                {
                    statusSelector.Set(Normal);
                }
            }
            else
            {
                statusSelector.Set(Disabled);
            }
        }

        private void UpdateToggle()
        {
            // The cached value is updated first so Update does not apply the same change again
            // next frame.
            isOn = toggle.isOn;
            if (isOn)
            {
                statusSelector.Set(ToggleOn);
            }
            else
            {
                statusSelector.Set(ToggleOff);
            }
        }
    }
} // end of namespace ClientMV.UI
