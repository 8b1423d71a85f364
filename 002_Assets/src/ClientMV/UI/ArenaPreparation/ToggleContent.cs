/*
 * Switches between content panels with a row of toggles, showing one panel at a time and firing
 * OnSelect on each switch. A toggle's sibling index is its panel index, so toggle order under this
 * object must match the contents array. muteSound is set around changes made from code, so turning
 * a toggle on from code plays no click sound.
 */
using ClientMV.Sound;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ClientMV.UI.ArenaPreparation
{
    public class ToggleContent : MVUIPartBehaviour
    {
        public int CurrentIndex
        {
            get
            {
                return currentIndex;
            }
        }

        [SerializeField] private GameObject[] contents;

        public UnityEvent OnSelect;

        private int currentIndex = 0;
        private Toggle[] toggles;

        private bool muteSound = false;

        protected override void Awake()
        {
            base.Awake();

            toggles = transform.GetComponentsInChildren<Toggle>();
            foreach (var toggle in toggles)
            {
                toggle.onValueChanged.AddListener(isOn =>
                {
                    // Turning on the toggle of the panel already shown skips the switch but still
                    // plays the sound unless muted.
                    int index = toggle.transform.GetSiblingIndex();
                    if (isOn && currentIndex != index)
                    {
                        ChangeContent(index);
                    }

                    if (isOn && !muteSound)
                    {
                        SoundModule.PlayUISound(UISound.CheckboxUp, toggle.gameObject);
                    }
                });
            }

            foreach (var content in contents)
            {
                content.SetActive(false);
            }

            // Every panel is hidden, then panel 0 is shown silently; OnSelect still fires here.
            muteSound = true;
            ChangeContent(0);
            muteSound = false;
        }

        public void SetIndex(int index, bool muteSound = false)
        {
            this.muteSound = muteSound;
            // Indexes at or past the toggle count are ignored.
            if (index < toggles.Length)
            {
                ChangeContent(index);
            }
            this.muteSound = false;
        }

        public void SetToggle(int index, bool muteSound = false)
        {
            this.muteSound = muteSound;
            if (index < toggles.Length)
            {
                // Same switch as SetIndex but without invoking OnSelect.
                ChangeContent(index, false);
            }
            this.muteSound = false;
        }

        public void SetToggleStatus(int index, bool isEnable, bool muteSound = false)
        {
            this.muteSound = muteSound;
            if (index < toggles.Length)
            {
                toggles[index].interactable = isEnable;
                // Enabling also turns the toggle on, which switches to its panel through the
                // listener if that panel isn't already shown. Disabling only turns the toggle off.
                toggles[index].isOn = isEnable;
            }
            this.muteSound = false;
        }

        private void ChangeContent(int index, bool isInvoke = true)
        {
            contents[currentIndex].SetActive(false);
            currentIndex = index;
            // currentIndex is updated before isOn, so the listener this triggers sees no change
            // and does not switch again.
            toggles[index].isOn = true;
            var content = contents[index];
            content.SetActive(true);
            if (content.GetComponent<ScrollRect>())
            {
                // Sets the vertical position to 2, beyond 1, which is the top end of the
                // normalized range.
                content.GetComponent<ScrollRect>().verticalNormalizedPosition = 2;
            }

            if (isInvoke)
            {
                OnSelect.Invoke();
            }
        }
    }
}
