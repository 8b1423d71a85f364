/*
 * A range slider. The base Slider only receives pointer input. Its value is forwarded to whichever
 * of two non-interactive child sliders is the current target. Update keeps the left handle below
 * the right one, and the target is cleared on pointer up or by Initialize.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class DoubleSlider : UnityEngine.UI.Slider
    {
        public float LeftValue
        {
            get => leftSlider.value;
            set => leftSlider.value = value;
        }

        public float RightValue
        {
            get => rightSlider.value;
            set => rightSlider.value = value;
        }

        public UnityEngine.UI.Slider leftSlider;
        public UnityEngine.UI.Slider rightSlider;
        
        /// <summary>
        /// Handle currently driven by the base value; null means no handle is moving.
        /// </summary>
        UnityEngine.UI.Slider target;
        
        protected override void Awake()
        {
            base.Awake();

            leftSlider.interactable = false;
            leftSlider.minValue = minValue;
            leftSlider.maxValue = maxValue;

            rightSlider.interactable = false;
            rightSlider.minValue = minValue;
            rightSlider.maxValue = maxValue;

            onValueChanged.AddListener(OnChangeValue);

            // Any change to a child while nothing is targeted makes that child the target, so
            // Update also enforces ordering after changes made from code.
            leftSlider.onValueChanged.AddListener((value) =>
            {
                if (target != null)
                    return;

                target = leftSlider;
            });

            rightSlider.onValueChanged.AddListener((value) =>
            {
                if (target != null)
                    return;

                target = rightSlider;
            });
        }

        public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerDown(eventData);

            // Picks the handle nearer the press point. On a tie, the left handle wins if the point
            // is at or below it. For example, left 2, right 8 and a press at 5 give gaps of 3 and
            // 3; since 5 > 2, the right handle moves to 5.
            var leftGap = Mathf.Abs(leftSlider.value - value);
            var rightGap = Mathf.Abs(rightSlider.value - value);

            if (leftGap < rightGap)
            {
                target = leftSlider;
                leftSlider.value = value;
            }
            else if (rightGap < leftGap)
            {
                target = rightSlider;
                rightSlider.value = value;
            }
            else
            {
                if (value <= leftSlider.value)
                {
                    target = leftSlider;
                    leftSlider.value = value;
                }
                else
                {
                    target = rightSlider;
                    rightSlider.value = value;
                }
            }
        }
        
        public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            
            target = null;
        }
        
        void Update()
        {
            if (target == null)
                return;
            
            // When the handles meet or cross, the handle being dragged is pushed back so there is
            // a 1-unit gap. For example, with right at 5, dragging left to 6 sets left to 4.
            if (leftSlider.value >= rightSlider.value)
            {
                if (target == leftSlider)
                {
                    leftSlider.value = rightSlider.value - 1f;
                }
                else
                {
                    rightSlider.value = leftSlider.value + 1f;
                }
            }
        }

        /// <summary>
        /// A value of -1 means keep the current value, so -1 itself can't be set through this
        /// method.
        /// </summary>
        public void Initialize(float leftValue = -1f, float rightValue = -1f)
        {
            if (leftValue != -1f)
                LeftValue = leftValue;

            if (rightValue != -1f)
                RightValue = rightValue;

            // Reset after the assignments because the child change listeners may have set a
            // target.
            target = null;
        }

        void OnChangeValue(float value)
        {
            if (target == null)
                return;

            target.value = value;
        }
    }
}
