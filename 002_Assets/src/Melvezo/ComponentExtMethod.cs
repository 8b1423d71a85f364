using UnityEngine;

namespace Melvezo
{
	public static class ComponentExtMethod
	{
		public static T GetOrAddComponent<T>(this Component component) where T : Component
		{
			return component.gameObject.GetOrAddComponent<T>();
		}

		public static void SetActive(this Component component, bool active)
		{
			component.gameObject.SetActive(active);
		}
	}
}
