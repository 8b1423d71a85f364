/*
 * Lines up child RectTransforms along a direction, evenly spaced, on Awake or whenever Align is
 * called.
 */
using UnityEngine;

namespace ZenviRen.UI
{
	public partial class SimpleLayoutRepeater : MonoBehaviour
	{
		private void Awake()
		{
			Align();
		}

		public void Align()
		{
			var directionNormalized = direction.normalized;
			float pos = 0f;

			foreach (Transform child in transform)
			{
				var rectTransform = child.GetComponent<RectTransform>();
				if (rectTransform != null)
				{
					// With direction (2,0) and spacing 10, children land at x = 0, 10, 20.
					rectTransform.anchoredPosition = directionNormalized * pos;
					pos += spacing;
				}
			}
		}
	}
}
