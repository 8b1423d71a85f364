/*
 * Base behaviour for a group of UI toggles that together encode one card filter as an int bit
 * mask, where toggle i maps to bit i. Awake first lets a subclass build its toggles, then collects
 * every child Toggle, including inactive ones. It attaches three listeners to each toggle: a click
 * sound, a rule that switches everything back on when the last toggle goes off, and a rule that
 * locks the one remaining on toggle. GetFilter and SetFilter convert between toggle states and the
 * mask. MuteSound is shared state that callers raise around bulk changes so the sound listener
 * stays quiet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Melvezo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public abstract class CardFilterGroup : MVUIPartBehaviour
    {
        /// <summary>
        /// Read by PlaySingleToggleSound and by the subclass slider listeners. Callers set it true
        /// before changing many toggles at once and back to false afterwards.
        /// </summary>
        public bool MuteSound;

        [SerializeField]
        protected bool allOffToOn = true;

        [SerializeField]
        protected bool disallowAllOff = true;

        public abstract FilterType FilterType { get; }

        /// <summary>
        /// The order of this list defines the bit index used by GetFilter and SetFilter.
        /// </summary>
        protected List<Toggle> toggleList = new List<Toggle>();

        public virtual bool IsAllOn
        {
            // An empty list counts as all on.
            get
            {
                foreach (Toggle toggle in this.toggleList)
                {
                    if (toggle.isOn == false)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Runs before the child search, so toggles a subclass instantiates here are included
            // in the list.
            this.CreateToggles();

            this.toggleList = new List<Toggle>(this.GetComponentsInChildren<Toggle>(true));
            this.toggleList.ForEach(toggle =>
            {
                toggle.onValueChanged.AddListener(this.PlaySingleToggleSound);
                toggle.onValueChanged.AddListener(this.AllOffToOn);
                toggle.onValueChanged.AddListener(this.DisallowAllOff);
            });
        }

        protected virtual void CreateToggles()
        {
        }

        public virtual void Initialize()
        {
            this.toggleList.ForEach(toggle => { toggle.isOn = true;});
        }

        public virtual int GetFilter()
        {
            // Example: with three toggles where the first and third are on, the result is 1 | 4 =
            // 5.
            int filter = 0;

            for (int i = 0; i < this.toggleList.Count; i++)
            {
                if (this.toggleList[i].isOn == true)
                {
                    filter |= (1 << i);
                }
            }

            return filter;
        }

        public virtual void SetFilter(int filter)
        {
            // A zero mask leaves the toggles untouched rather than switching everything off.
            if (filter == 0)
            {
                return;
            }
            
            // Two passes are used: the first switches on every toggle whose bit is set, and the
            // second switches off those whose bit is clear. If the mask has a bit for at least one
            // existing toggle, the group never passes through an all-off state in between.
            // Example: with four toggles all on and mask 6, the first pass changes nothing and the
            // second turns off toggles 0 and 3.
            for (int i = 0; i < this.toggleList.Count; i++)
            {
                this.toggleList[i].isOn |= (filter & (1 << i)) > 0;
            }

            for (int i = 0; i < this.toggleList.Count; i++)
            {
                this.toggleList[i].isOn &= (filter & (1 << i)) > 0;
            }
        }

        void AllOffToOn(bool isOn)
        {
            if (this.allOffToOn == false)
            {
                return;
            }

            // Counts the toggles that are off after the change; the method acts only when every
            // toggle is off.
            int offCount = 0;
            this.toggleList.ForEach(toggle =>
            {
                if (toggle.isOn == false)
                {
                    offCount++;
                }
            });

            if (offCount != this.toggleList.Count)
            {
                return;
            }
            
            // The switch back on is not done inside this value-changed callback; ToggleAllOn
            // applies it one frame later.
            this.StartCoroutine(this.ToggleAllOn());
        }

        void DisallowAllOff(bool isOn)
        {
            if (this.disallowAllOff == false)
            {
                return;
            }

            int onCount = 0;
            Toggle onToggle = null;
            this.toggleList.ForEach(toggle =>
            {
                // Every toggle is re-enabled first, so a toggle locked earlier is released as soon
                // as a second toggle is on.
                toggle.interactable = true;
                if (toggle.isOn == true)
                {
                    onCount++;
                    onToggle = toggle;
                }
            });
            
            // With zero toggles on, nothing is locked; that case is left to AllOffToOn.
            if (onCount == 1)
            {
                onToggle.interactable = false;
            }
        }
        
        IEnumerator ToggleAllOn()
        {
            yield return null;
            
            // Sound is muted for the bulk change so each toggle does not play its own click.
            this.MuteSound = true;
            this.toggleList.ForEach(toggle => { toggle.isOn = true;}); // 모두 켜기
            this.MuteSound = false;
        }

        protected virtual void PlaySingleToggleSound(bool isOn)
        {
            if (this.MuteSound == true)
            {
                return;
            }
            
            Sound.SoundModule.PlayToggleSound(isOn);
        }
    }
}
