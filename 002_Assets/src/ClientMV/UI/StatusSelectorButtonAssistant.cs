/*
 * Turns pointer events and the interactable and isOn state of the Selectable and Toggle on the
 * same object into named states sent to a StatusSelector. The pointer handlers send Normal,
 * Highlighted or Pressed. Update polls the interactable and isOn values, comparing them with
 * cached copies, and sends Enabled or Disabled and ToggleOn or ToggleOff only when a value
 * changes. isPressed is set between pointer down and up, so re-entering while held shows Pressed.
 * State names are serialized strings and must match the names the StatusSelector is given.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ClientMV.UI
{
    class StatusSelectorButtonAssistant : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] StatusSelector statusSelector;
        [SerializeField] string Normal = "Normal";
        [SerializeField] string Highlighted = "Highlighted";
        [SerializeField] string Pressed = "Pressed";
        [SerializeField] string Enabled = "Enabled";
        [SerializeField] string Disabled = "Disabled";
        [SerializeField] string ToggleOn = "ToggleOn";
        [SerializeField] string ToggleOff = "ToggleOff";

        Selectable button;
        Toggle toggle;
        bool interactable;
        bool isPressed;
        bool isOn;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, wiring a
        /// StatusSelector on the same object automatically.
        /// </summary>
        void Reset()
        {
            if( GetComponent<StatusSelector>() != null)
            {
                statusSelector = GetComponent<StatusSelector>();
            }          
        }

        void Awake()
        {
            button = GetComponent<Selectable>();
            toggle = GetComponent<Toggle>();
        }

        void Start()
        {
            if( button == null )
            {
                return;
            }

            // Sends the initial state even when interactable is false, which the Update comparison
            // alone would not do, since the cached value also starts false.
            UpdateInteractable();
        }

        void Update()
        {
            if( button && interactable != button.interactable)
            {
                UpdateInteractable();
            }

            // isOn starts false, so a toggle that begins on gets ToggleOn in the first Update,
            // while one that begins off gets no state until it first changes.
            if( toggle && toggle.isOn != isOn)
            {
                UpdateToggle();
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if( button == null)
            {
                return;
            }

            if( !button.IsInteractable())
            {
                return;
            }

            // isPressed stays true if the pointer leaves while held, so coming back before release
            // shows Pressed rather than Highlighted.
            if( isPressed)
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
            if( button == null)
            {
                return;
            }

            if( !button.IsInteractable())
            {
                return;
            }

            statusSelector.Set(Normal);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if( button == null)
            {
                return;
            }
            
            if( !button.IsInteractable())
            {
                return;
            }

            // Release always returns to Normal, even while the pointer is still over the control.
            isPressed = false;
            statusSelector.Set(Normal);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if( button == null)
            {
                return;
            }

            if( !button.IsInteractable())
            {
                return;
            }

            isPressed = true;
            statusSelector.Set(Pressed);
        }

        void UpdateInteractable()
        {
            interactable = button.interactable;

            if( interactable)
            {
                // Set reports whether it succeeded; when Enabled is refused, Normal is sent
                // instead.
                bool result = statusSelector.Set( Enabled);
                if( result == false)
                {
                    statusSelector.Set( Normal);
                }
            }
            else
            {
                statusSelector.Set( Disabled);
            }
        }

        void UpdateToggle()
        {
            isOn = toggle.isOn;

            if( isOn)
            {
                statusSelector.Set(ToggleOn);
            }
            else
            {
                statusSelector.Set(ToggleOff);
            }
        }
    }

}
