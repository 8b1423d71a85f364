// Stands in for the Unity engine: UnityEngine.UI.ILayoutGroup, a layout controller of its children.
namespace UnityEngine.UI
{
	public interface ILayoutGroup : ILayoutController
	{
	}
}
