// Stands in for the Unity engine: UnityEngine.UI.VerticalLayoutGroup, children in a column.
namespace UnityEngine.UI
{
	/// <summary>
	/// Unlike Unity, it overrides no layout calculation.
	/// </summary>
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}
