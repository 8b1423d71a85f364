// Stands in for the Unity engine: UnityEngine.UI.ILayoutController, a component that sets the size or place of rects.
namespace UnityEngine.UI
{
	public interface ILayoutController
	{
		void SetLayoutHorizontal();

		void SetLayoutVertical();
	}
}
