// Stands in for the Unity engine: UnityEngine.UI.Slider, a value between minValue and maxValue (whole numbers when asked).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		public enum Direction
		{
			LeftToRight,
			RightToLeft,
			BottomToTop,
			TopToBottom,
		}

		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		private float minValueField;
		private float maxValueField = 1f;
		private float valueField;

		public SliderEvent onValueChanged = new SliderEvent();

		public Direction direction { get; set; }

		public RectTransform fillRect { get; set; }

		public RectTransform handleRect { get; set; }

		public bool wholeNumbers { get; set; }

		public float minValue
		{
			get { return minValueField; }
			set { minValueField = value; Set(valueField, true); }
		}

		public float maxValue
		{
			get { return maxValueField; }
			set { maxValueField = value; Set(valueField, true); }
		}

		public virtual float value
		{
			get { return wholeNumbers ? Mathf.Round(valueField) : valueField; }
			set { Set(value, true); }
		}

		public float normalizedValue
		{
			get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value); }
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}

		public virtual void SetValueWithoutNotify(float input) => Set(input, false);

		protected virtual void Set(float input, bool sendCallback)
		{
			float newValue = Mathf.Clamp(input, Mathf.Min(minValueField, maxValueField), Mathf.Max(minValueField, maxValueField));
			if (wholeNumbers)
			{
				newValue = Mathf.Round(newValue);
			}
			if (valueField == newValue)
			{
				return;
			}
			// Only the value changes here; Unity's Slider also moves fillRect and handleRect to
			// match, and this stub has no pointer dragging.
			valueField = newValue;
			if (sendCallback)
			{
				onValueChanged.Invoke(newValue);
			}
		}
	}
}
