// Stands in for the Unity engine: UnityEngine.UI.LayoutUtility, the preferred size of a rect from the layout elements on it.
namespace UnityEngine.UI
{
	public static class LayoutUtility
	{
		// The largest preferred size a LayoutElement or Text on the object asks for on the axis (0: horizontal, 1: vertical); 0 when none does.
		public static float GetPreferredSize(RectTransform rect, int axis)
		{
			float size = 0f;
			foreach (LayoutElement element in rect.GetComponents<LayoutElement>())
			{
				if (element.isActiveAndEnabled && !element.ignoreLayout)
				{
					size = Mathf.Max(size, axis == 0 ? element.preferredWidth : element.preferredHeight);
				}
			}
			foreach (Text text in rect.GetComponents<Text>())
			{
				if (text.isActiveAndEnabled)
				{
					size = Mathf.Max(size, axis == 0 ? text.preferredWidth : text.preferredHeight);
				}
			}
			return size;
		}
	}
}
