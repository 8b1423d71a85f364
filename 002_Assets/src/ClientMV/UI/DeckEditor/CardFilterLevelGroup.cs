/*
 * Level filter driven by a two-handle slider whose range is inclusive at both ends. The handles
 * alone define the filter. GetFilter sets every bit from LeftValue through RightValue, SetFilter
 * places the handles around the first run of set bits, and IsAllOn is true only when the handles
 * sit at minValue and maxValue. InitSlider keeps both handle labels and a separate range label in
 * step with the handles, and plays a drag sound unless MuteSound is set.
 */
using ClientMV.Localization;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.DeckEditor
{
    public class CardFilterLevelGroup : CardFilterGroup
    {

        [SceneObject("./RangeText")]
        Text rangeText;
        
        [SceneObject("./DoubleSlider")]
        DoubleSlider doubleSlider;
        Text sliderLeftValueText;
        Text sliderRightValueText;

        public override FilterType FilterType => FilterType.Level;
        /// <summary>
        /// Replaces the toggle-based check from the base class, so the popup's reset button
        /// reflects the handle positions.
        /// </summary>
        public override bool IsAllOn => this.doubleSlider.LeftValue == this.doubleSlider.minValue && this.doubleSlider.RightValue == this.doubleSlider.maxValue;

        protected override void Awake()
        {
            base.Awake();
            this.InitSlider();
        }
        
        protected override void Start()
        {
            sliderLeftValueText.CheckDefaultFont().text = doubleSlider.LeftValue.ToString();
            sliderRightValueText.CheckDefaultFont().text = doubleSlider.RightValue.ToString();
        }

        public override void Initialize()
        {
            base.Initialize();
            // Handles go back to the full span before the slider's own Initialize call.
            this.doubleSlider.LeftValue  = this.doubleSlider.minValue;
            this.doubleSlider.RightValue = this.doubleSlider.maxValue;

            this.doubleSlider.Initialize();
        }

        public override int GetFilter()
        {
            int filter = 0;

            // RightValue is inclusive here. Example: left 1 and right 3 give bits 1, 2 and 3,
            // which is mask 14.
            for (int i = (int)this.doubleSlider.LeftValue; i <= (int)this.doubleSlider.RightValue; i++)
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
            // Uses the same scan as the slider-type group, but the right handle lands on the last
            // set bit, i - 1. Example: bits 2 to 4 set with min 0 and max 10 gives left 2 and
            // right 4. A run that continues to maxValue leaves the right handle at maxValue.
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
                        this.doubleSlider.RightValue = i - 1;
                        break;
                    }
                }
            }
            
            // The slider's Initialize runs only after both handles have their final values.
            this.doubleSlider.Initialize();
        }

        void InitSlider()
        {
            this.sliderLeftValueText  = doubleSlider.leftSlider.GetComponentInChildren<Text>();
            this.sliderRightValueText = doubleSlider.rightSlider.GetComponentInChildren<Text>();

            // These label listeners are added before UpdateText. On each move, both labels are
            // refilled first and then cleared again if the range is narrow.
            doubleSlider.leftSlider.onValueChanged.AddListener(value =>
            {
                sliderLeftValueText.CheckDefaultFont().text = value.ToString();
                sliderRightValueText.CheckDefaultFont().text = doubleSlider.RightValue.ToString();
            });
            doubleSlider.rightSlider.onValueChanged.AddListener(value =>
            {
                sliderLeftValueText.CheckDefaultFont().text = doubleSlider.LeftValue.ToString();
                sliderRightValueText.CheckDefaultFont().text = value.ToString();
            });
            
            doubleSlider.leftSlider.onValueChanged.AddListener(this.UpdateText);
            doubleSlider.rightSlider.onValueChanged.AddListener(this.UpdateText);
            
            doubleSlider.leftSlider.onValueChanged.AddListener(value_ =>
            {
                if (MuteSound == false)
                {
                    Sound.SoundModule.PlayUISound(Sound.UISound.Drag);
                }
            });

            doubleSlider.rightSlider.onValueChanged.AddListener(value_ =>
            {
                if (MuteSound == false)
                {
                    Sound.SoundModule.PlayUISound(Sound.UISound.Drag);
                }
            });
        }

        void UpdateText(float value)
        {
            // When the handles are fewer than four apart, the handle labels are blanked and only
            // the range label shows the values. Example: left 3 and right 5 give a gap of 2, so
            // the labels are cleared and rangeText reads 3~5.
            if (doubleSlider.RightValue - doubleSlider.LeftValue < 4)
            {
                sliderLeftValueText.CheckDefaultFont().text = string.Empty;
                sliderRightValueText.CheckDefaultFont().text = string.Empty;
            }
                            
            rangeText.CheckDefaultFont().text = $"{this.doubleSlider.LeftValue}~{this.doubleSlider.RightValue}";
        }

    }
}
