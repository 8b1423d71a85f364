/*
 * Extension methods that pass a Component's activation and component lookup on to its GameObject,
 * plus a reflection copy of public members between two components of one type.
 */
using System.Reflection;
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

		/// <summary>
		/// Same check as GetActiveSelf: activeSelf is the object's own flag, so this can be true
		/// while an inactive parent hides it.
		/// </summary>
		public static bool IsActive(this Component component)
		{
			return component.gameObject.activeSelf;
		}

		public static void ToggleActive(this Component component)
		{
			component.gameObject.SetActive(!component.gameObject.activeSelf);
		}

		/// <summary>
		/// other 의 (T 에 선언된) 읽고 쓸 수 있는 속성과 필드 값을 component 에 복사합니다.
		/// </summary>
		public static T GetCopyOf<T>(this T component, T other) where T : Component
		{
			// DeclaredOnly limits the copy to members declared on T itself, so inherited Component
			// members are not touched.
			var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			foreach (var property in typeof(T).GetProperties(flags))
			{
				// Indexers are skipped because they need index arguments to get or set.
				if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
					property.SetValue(component, property.GetValue(other, null), null);
			}
			foreach (var field in typeof(T).GetFields(flags))
				field.SetValue(component, field.GetValue(other));
			return component;
		}
	}
}
