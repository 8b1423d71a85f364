/*
 * Drives a Filled Image from the Meter's applied value. The value's position between ValueMin and
 * ValueMax is mapped into fillAmountRange; for example, with a range of 0.2–0.8 and a value
 * halfway along, fillAmount is 0.5.
 */
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Image))]
	public class FillMeter : Meter
	{
		[SerializeField] private Image image;

		[SerializeField]
		[MinMaxSlider(0f, 1f, true)]
		private Vector2 fillAmountRange = new Vector2(0f, 1f);

		protected override void OnEnable()
		{
			this.InitImage();
			base.OnEnable();
		}

		protected override void OnApply()
		{
			var applyValueRate = Mathf.InverseLerp(ValueMin, ValueMax, ApplyValue);
			image.fillAmount = Mathf.Lerp(fillAmountRange.x, fillAmountRange.y, applyValueRate);
		}

		private void InitImage()
		{
			// A reference to an Image on another object is replaced by this object's own Image.
			if (this.image == null || this.image.transform != this.transform)
			{
				this.image = this.GetOrAddComponent<Image>();
			}

			this.image.type = Image.Type.Filled;
		}
	}
}
