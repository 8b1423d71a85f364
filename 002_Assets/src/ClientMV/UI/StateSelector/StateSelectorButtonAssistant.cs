/*
 * Mirrors the interaction state of a sibling Selectable and Toggle onto a sibling IStateSelector
 * by asking it for named states. Awake caches the components and sends the starting states. Update
 * then polls interactable and isOn each frame and sends a state again only when one of them
 * changed. While the button is interactable, pointer callbacks switch between Highlighted, Pressed
 * and Normal. The isPressed flag is shared between the down, up, click and enter handlers.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI.StateSelector {
    [DisallowMultipleComponent]
    public class StateSelectorButtonAssistant : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {
        /// <summary>
        /// Each field holds a state name passed to IStateSelector.Set; which one is sent depends on
        /// pointer events, interactability or the toggle value.
        /// </summary>
        [SerializeField, ValueDropdown("StateDropdownList")] private string Normal;
        [SerializeField, ValueDropdown("StateDropdownList")] private string Highlighted;
        [SerializeField, ValueDropdown("StateDropdownList")] private string Pressed;
        [SerializeField, ValueDropdown("StateDropdownList")] private string Enabled;
        [SerializeField, ValueDropdown("StateDropdownList")] private string Disabled;
        [SerializeField, ValueDropdown("StateDropdownList"), ShowIf("IsShowToggle", true)] private string ToggleOn;
        [SerializeField, ValueDropdown("StateDropdownList"), ShowIf("IsShowToggle", true)] private string ToggleOff;
        
        private IStateSelector stateSelector;
        private Selectable button;
        private Toggle toggle;
        /// <summary>
        /// Last values read from button.interactable and toggle.isOn; Update compares against these
        /// so a state is re-sent only on change.
        /// </summary>
        private bool interactable;
        /// <summary>
        /// Set by pointer down and cleared by up or click, so re-entering while still held shows
        /// Pressed rather than Highlighted.
        /// </summary>
        private bool isPressed;
        private bool isOn;

        protected override void Awake() {
            base.Awake();
            InitComponent();
        }

        private void Update() {
            // Changes made from code raise no pointer events, so polling here is what notices them
            // within a frame.
            if (button && interactable != button.interactable) UpdateInteractable();
            if (toggle && toggle.isOn != isOn) UpdateToggle();
        }

        private void InitComponent() {
            // The Set calls below use stateSelector without a null check, so they assume an
            // IStateSelector is on the same object.
            stateSelector = GetComponent<IStateSelector>();
            button = GetComponent<Selectable>();
            toggle = GetComponent<Toggle>();
            
            // The toggle state is sent after the interactable state, so when both components exist
            // the toggle's request is the last one applied.
            UpdateInteractable();
            UpdateToggle();
        }

        private void UpdateInteractable() {
            if (button == null) return;
            
            interactable = button.interactable;
            if (interactable) {
                // Enabled is tried first, and if the selector reports no matching state (Set
                // returns false), Normal is used instead.
                var result = stateSelector.Set(Enabled);
                if (!result) stateSelector.Set(Normal);
            }
            else {
                stateSelector.Set(Disabled);
            }
        }

        private void UpdateToggle() {
            if (toggle == null) return;

            isOn = toggle.isOn;

            if (isOn) {
                stateSelector.Set(ToggleOn); 
            }
            else {
                stateSelector.Set(ToggleOff);
            }
        }

        public void OnPointerEnter(PointerEventData eventData) {
            if (button == null) return;
            // Pointer input is ignored while not interactable, so the Disabled state set by
            // UpdateInteractable is not overwritten.
            if (!button.IsInteractable()) return;
            
            if (isPressed) {
                stateSelector.Set(Pressed);
            }
            else {
                stateSelector.Set(Highlighted);
            }
        }

        public void OnPointerExit(PointerEventData eventData) {
            if (button == null) return;
            if (!button.IsInteractable()) return;
            
            // Exit returns to Normal even while held; isPressed stays true so re-entry shows
            // Pressed again.
            stateSelector.Set(Normal);
        }

        public void OnPointerUp(PointerEventData eventData) {
            if (button == null) return;
            if (!button.IsInteractable()) return;
            
            isPressed = false;
            stateSelector.Set(Normal);
        }

        public void OnPointerDown(PointerEventData eventData) {
            if (button == null) return;
            if (!button.IsInteractable()) return;
            
            isPressed = true;
            stateSelector.Set(Pressed);
        }

        public void OnPointerClick(PointerEventData eventData) {
            if (button == null) return;
            if (!button.IsInteractable()) return;
            
            // Click follows pointer up on the same object, so both reset isPressed and return to
            // Normal.
            isPressed = false;
            stateSelector.Set(Normal);
        }
    }
}
