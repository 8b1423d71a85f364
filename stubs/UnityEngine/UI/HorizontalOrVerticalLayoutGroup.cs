// Stands in for the Unity engine: UnityEngine.UI.HorizontalOrVerticalLayoutGroup, the settings of a row or column layout.
namespace UnityEngine.UI
{
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }

		public bool childForceExpandWidth { get; set; } = true;

		public bool childForceExpandHeight { get; set; } = true;

		public bool childControlWidth { get; set; } = true;

		public bool childControlHeight { get; set; } = true;

		public override void CalculateLayoutInputVertical()
		{
		}

		public override void SetLayoutHorizontal()
		{
		}

		public override void SetLayoutVertical()
		{
		}
	}
}
