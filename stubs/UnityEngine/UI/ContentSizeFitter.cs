// Stands in for the Unity engine: UnityEngine.UI.ContentSizeFitter, sizes its rect to the preferred size of its content.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
	{
		public enum FitMode
		{
			Unconstrained,
			MinSize,
			PreferredSize,
		}

		public FitMode horizontalFit { get; set; }

		public FitMode verticalFit { get; set; }

		public void SetLayoutHorizontal() => Fit(0, horizontalFit);

		public void SetLayoutVertical() => Fit(1, verticalFit);

		private void Fit(int axis, FitMode fit)
		{
			if (fit == FitMode.PreferredSize && transform is RectTransform rect)
			{
				rect.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, LayoutUtility.GetPreferredSize(rect, axis));
			}
		}
	}
}
