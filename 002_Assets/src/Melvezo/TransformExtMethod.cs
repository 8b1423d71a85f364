using System.Text;
using UnityEngine;

namespace Melvezo
{
	public static class TransformExtMethod
	{
		/// <summary>
		/// 루트부터의 경로 "Root/Child/Self".
		/// </summary>
		public static string GetFullName(this Transform tr)
		{
			var sb = new StringBuilder(tr.name);
			for (Transform parent = tr.parent; parent != null; parent = parent.parent)
			{
				sb.Insert(0, '/');
				sb.Insert(0, parent.name);
			}
			return sb.ToString();
		}

		/// <summary>
		/// 자신부터 부모로 올라가며 T 를 찾습니다. searchTo 에 닿으면(searchTo 는 보지 않고) 멈춥니다.
		/// </summary>
		public static T FindUpward<T>(this Transform tr, Transform searchTo) where T : Component
		{
			for (Transform current = tr; current != null && current != searchTo; current = current.parent)
			{
				T found = current.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// 자신부터 부모로 올라가며 인터페이스 T 를 구현한 컴포넌트를 찾습니다.
		/// </summary>
		public static T FindInterfaceComponentUpward<T>(this Transform tr) where T : class
		{
			for (Transform current = tr; current != null; current = current.parent)
			{
				foreach (Component component in current.GetComponents<Component>())
				{
					var found = component as T;
					if (found != null)
					{
						return found;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// 자식들 중에서(깊이 우선) 이름이 name 인 것을 찾습니다.
		/// </summary>
		public static Transform FindChildByName(this Transform tr, string name)
		{
			foreach (Transform child in tr)
			{
				if (child.name == name)
				{
					return child;
				}
				Transform found = child.FindChildByName(name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
