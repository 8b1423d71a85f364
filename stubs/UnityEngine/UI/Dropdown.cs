// Stands in for the Unity engine: UnityEngine.UI.Dropdown, a choice among options; the caption shows the chosen one.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public OptionData()
			{
			}

			public OptionData(string text)
			{
				this.text = text;
			}

			public OptionData(Sprite image)
			{
				this.image = image;
			}

			public OptionData(string text, Sprite image)
			{
				this.text = text;
				this.image = image;
			}

			public string text { get; set; }

			public Sprite image { get; set; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		private List<OptionData> optionList = new List<OptionData>();
		private int valueField;

		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		public Text captionText { get; set; }

		public Image captionImage { get; set; }

		public List<OptionData> options
		{
			get { return optionList; }
			set { optionList = value; RefreshShownValue(); }
		}

		public int value
		{
			get { return valueField; }
			set { Set(value, true); }
		}

		public void SetValueWithoutNotify(int input) => Set(input, false);

		private void Set(int input, bool sendCallback)
		{
			int newValue = Mathf.Clamp(input, 0, optionList.Count - 1);
			if (newValue < 0)
			{
				newValue = 0;
			}
			if (valueField == newValue)
			{
				return;
			}
			valueField = newValue;
			RefreshShownValue();
			if (sendCallback)
			{
				onValueChanged.Invoke(valueField);
			}
		}

		public void RefreshShownValue()
		{
			// Unlike Unity, which clamps the index to the last option, a value past the end of the
			// list shows an empty caption here, and the caption image is not disabled when it gets
			// no sprite.
			OptionData shown = valueField < optionList.Count ? optionList[valueField] : null;
			if (captionText != null)
			{
				captionText.text = shown?.text ?? "";
			}
			if (captionImage != null)
			{
				captionImage.sprite = shown?.image;
			}
		}

		public void AddOptions(List<OptionData> options)
		{
			optionList.AddRange(options);
			RefreshShownValue();
		}

		public void AddOptions(List<string> options)
		{
			foreach (string option in options)
			{
				optionList.Add(new OptionData(option));
			}
			RefreshShownValue();
		}

		public void AddOptions(List<Sprite> options)
		{
			foreach (Sprite option in options)
			{
				optionList.Add(new OptionData(option));
			}
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			optionList.Clear();
			valueField = 0;
			RefreshShownValue();
		}
	}
}
