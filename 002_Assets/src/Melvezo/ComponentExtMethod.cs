using UnityEngine;

namespace Melvezo
{
	public static class ComponentExtMethod
	{
		public static T GetOrAddComponent<T>(this Component component) where T : Component
		{
			return component.gameObject.GetOrAddComponent<T>();
		}

		/// <summary>
		/// 컴포넌트가 붙은 GameObject 를 켜고 끕니다.
		/// </summary>
		public static void SetActive(this Component component, bool isActive)
		{
			component.gameObject.SetActive(isActive);
		}

		public static bool GetActiveSelf(this Component component)
		{
			return component.gameObject.activeSelf;
		}

		public static bool IsActive(this Component component)
		{
			return component.gameObject.activeSelf;
		}

		public static void ToggleActive(this Component component)
		{
			component.gameObject.SetActive(!component.gameObject.activeSelf);
		}
	}
}
