/*
 * Filter group driven by a two-handle slider instead of direct toggle clicks. The handles define a
 * half-open range [LeftValue, RightValue), and the inherited toggles are set to mirror that range.
 * InitSlider wires each handle to redraw the toggles, update its number label and play a drag
 * sound, and it detaches the base per-toggle sound. GetFilter builds the mask straight from the
 * slider range, not from the toggles. SetFilter moves the handles to cover the first continuous
 * run of set bits.
 */
using ClientMV.Localization;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.DeckEditor
{
    public class CardFilterGroup_SliderType : CardFilterGroup
    {
        [SceneObject("./DoubleSlider")]
        DoubleSlider doubleSlider;

        Text sliderLeftValueText;
        Text sliderRightValueText;

        public FilterType    filterType;
        /// <summary>
        /// Optional mapping used by ToggleIndexToValue. When it is null, a toggle index maps to the
        /// index plus the slider minimum.
        /// </summary>
        public IndexToValue  OnIndexToValue;
        public override FilterType FilterType => this.filterType;

        protected override void Awake()
        {
            base.Awake();
            // Runs after base.Awake, so toggleList is already filled when InitSlider removes the
            // sound listeners from it.
            this.InitSlider();
        }

        protected override void Start()
        {
            // Labels are seeded with the starting handle values, cast down to int, because the
            // listeners only fire on later changes.
            UpdateLeftHandleNumberText((int)doubleSlider.LeftValue);
            UpdateRightHandleNumberText((int)doubleSlider.RightValue);
        }

        public override void Initialize()
        {
            base.Initialize();
            // Handles are reset to the full span before the slider's own Initialize call.
            this.doubleSlider.LeftValue  = this.doubleSlider.minValue;
            this.doubleSlider.RightValue = this.doubleSlider.maxValue;

            this.doubleSlider.Initialize();
        }

        public override int GetFilter()
        {
            int filter = 0;

            // RightValue is exclusive here. Example: left 2 and right 5 give bits 2, 3 and 4,
            // which is mask 28.
            for (int i = (int)this.doubleSlider.LeftValue; i < (int)this.doubleSlider.RightValue; i++)
            {
                filter |= (1 << i);
            }

            return filter;
        }

        public override void SetFilter(int filter)
        {
            if (filter == 0)
            {
                return;
            }
            
            // Handles start at the full span, so a mask with no set bit inside the slider range
            // leaves them there.
            this.doubleSlider.LeftValue  = this.doubleSlider.minValue;
            this.doubleSlider.RightValue = this.doubleSlider.maxValue;

            bool first = true;
            // Scans from minValue through maxValue. The first set bit becomes the left handle, and
            // the next clear bit after it becomes the exclusive right handle. Example: mask
            // 0b0111000 with min 0 and max 6 yields left 3 and right 6. If the run reaches past
            // maxValue, the right handle stays at maxValue. Bits after the first gap are ignored.
            for (int i = (int)this.doubleSlider.minValue; i <= (int)this.doubleSlider.maxValue; i++)
            {
                if (first == true)
                {
                    if ((filter & (1 << i)) > 0)
                    {
                        first = false;

                        this.doubleSlider.LeftValue  = i;
                    }
                }
                else
                {
                    if ((filter & (1 << i)) == 0)
                    {
                        this.doubleSlider.RightValue = i;
                        break;
                    }
                }
            }
        }

        void InitSlider()
        {
            this.sliderLeftValueText  = doubleSlider.leftSlider.GetComponentInChildren<Text>();
            this.sliderRightValueText = doubleSlider.rightSlider.GetComponentInChildren<Text>();


            // Both handles redraw the toggles; UpdateToggle ignores the value passed in and reads
            // both handles instead.
            this.doubleSlider.leftSlider.onValueChanged.AddListener(UpdateToggle);
            this.doubleSlider.rightSlider.onValueChanged.AddListener(UpdateToggle);

            this.doubleSlider.leftSlider.onValueChanged.AddListener(value =>
            {
                UpdateLeftHandleNumberText((int)value);
            });

            this.doubleSlider.rightSlider.onValueChanged.AddListener(value =>
            {
                UpdateRightHandleNumberText((int)value);
            });
            
            this.doubleSlider.leftSlider.onValueChanged.AddListener(value_ =>
            {
                if (MuteSound == false)
                {
                    Sound.SoundModule.PlayUISound(Sound.UISound.Drag, doubleSlider.leftSlider.gameObject);
                }
            });

            this.doubleSlider.rightSlider.onValueChanged.AddListener(value_ =>
            {
                if (MuteSound == false)
                {
                    Sound.SoundModule.PlayUISound(Sound.UISound.Drag, doubleSlider.leftSlider.gameObject);
                }
            });

            // Handle movement already plays a drag sound, so the base per-toggle click sound is
            // detached. The all-off and lock listeners stay attached.
            foreach (var toggle in this.toggleList)
            {
                toggle.onValueChanged.RemoveListener(PlaySingleToggleSound);
            }
        }
        void UpdateToggle(float value_)
        {
            // Every toggle is cleared first, then each toggle whose mapped value falls in
            // [LeftValue, RightValue) is switched on. Example: with no mapping, minValue 1, left 2
            // and right 4, toggle indices 1 and 2 (values 2 and 3) end up on.
            this.toggleList.ForEach(toggle =>
            {
                toggle.isOn = false;
            });
            
            for (int i = 0; i < this.toggleList.Count; i++)
            {
                int value = ToggleIndexToValue(i);
              
                if (this.doubleSlider.LeftValue <= value && value < this.doubleSlider.RightValue)
                {
                    this.toggleList[i].isOn = true;
                }
            }
        }

        void UpdateLeftHandleNumberText(int value)
        {
            // Skipped when the handle has no child Text.
            if (sliderLeftValueText == null)
                return;

            FontManager.CheckDefaultFont(sliderLeftValueText).text = value.ToString();
        }

        void UpdateRightHandleNumberText(int value)
        {
            if (sliderRightValueText == null)
                return;

            FontManager.CheckDefaultFont(sliderRightValueText).text = value.ToString();
        }

        int ToggleIndexToValue(int index)
        {
            // The owner's mapping takes priority over the default offset from minValue.
            if (this.OnIndexToValue != null)
            {
                return this.OnIndexToValue(index);
            }
            
            return index + (int)doubleSlider.minValue;
        }

        public delegate int IndexToValue(int index);
    }
}
