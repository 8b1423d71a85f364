// Stands in for the Unity engine: UnityEngine.UI.ILayoutSelfController, a layout controller of its own RectTransform.
namespace UnityEngine.UI
{
	public interface ILayoutSelfController : ILayoutController
	{
	}
}
