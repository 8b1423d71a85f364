// Stands in for the Unity engine: UnityEngine.UI.LayoutGroup, the base of components that place their children
// (settings kept; the stand-in lays nothing out by itself).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[DisallowMultipleComponent]
	[ExecuteInEditMode]
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour, ILayoutGroup
	{
		private RectOffset paddingValue = new RectOffset();

		public RectOffset padding
		{
			get { return paddingValue; }
			set { paddingValue = value; }
		}

		public TextAnchor childAlignment { get; set; }

		protected RectTransform rectTransform => transform as RectTransform;

		public virtual void CalculateLayoutInputHorizontal()
		{
		}

		public abstract void CalculateLayoutInputVertical();

		public abstract void SetLayoutHorizontal();

		public abstract void SetLayoutVertical();

		protected virtual void OnTransformChildrenChanged()
		{
		}

		protected override void OnRectTransformDimensionsChange()
		{
		}

		protected override void OnDidApplyAnimationProperties()
		{
		}
	}
}
