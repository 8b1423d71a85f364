// Stands in for the Unity engine: UnityEngine.UI.HorizontalLayoutGroup, children in a row.
namespace UnityEngine.UI
{
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}
