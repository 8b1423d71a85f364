// Stands in for the Unity engine: UnityEngine.DrivenRectTransformTracker, marks RectTransform values as driven by a component
// (an editor lock; it changes nothing at run time).
namespace UnityEngine
{
	public struct DrivenRectTransformTracker
	{
		public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
		{
		}

		public void Clear()
		{
		}
	}
}
