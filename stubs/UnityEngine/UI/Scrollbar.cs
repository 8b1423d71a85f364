// Stands in for the Unity engine: UnityEngine.UI.Scrollbar, a position 0..1 and a handle size 0..1.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float>
		{
		}

		private float valueField;
		private float sizeField = 0.2f;

		public ScrollEvent onValueChanged = new ScrollEvent();

		public float value
		{
			get { return valueField; }
			set
			{
				float clamped = Mathf.Clamp01(value);
				if (valueField != clamped)
				{
					valueField = clamped;
					// Only the event fires here; Unity also moves the scrollbar's handle.
					onValueChanged.Invoke(clamped);
				}
			}
		}

		public float size
		{
			get { return sizeField; }
			set { sizeField = Mathf.Clamp01(value); }
		}
	}
}
