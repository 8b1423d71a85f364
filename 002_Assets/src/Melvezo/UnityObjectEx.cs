using UnityEngine;

namespace Melvezo
{
	public static class UnityObjectEx
	{
		/// <summary>
		/// 오브젝트를 없앱니다. 컴포넌트면 붙어 있는 GameObject 째로 없앱니다. null 이면 아무 일도 없습니다.
		/// </summary>
		public static void DestroySelf(this Object obj)
		{
			if (obj == null)
			{
				return;
			}

			var component = obj as Component;
			Object.Destroy(component != null ? component.gameObject : obj);
		}

		/// <summary>
		/// 없어졌는지 (Destroy 되었거나 null).
		/// </summary>
		public static bool IsDestroyed(this Object obj)
		{
			return obj == null;
		}
	}
}
