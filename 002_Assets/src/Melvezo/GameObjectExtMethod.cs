using UnityEngine;

namespace Melvezo
{
	public static class GameObjectExtMethod
	{
		public static T GetOrAddComponent<T>(this GameObject gameObj) where T : Component
		{
			T component = gameObj.GetComponent<T>();
			return component != null ? component : gameObj.AddComponent<T>();
		}

		/// <summary>
		/// 자식을 경로("Child/Grandchild")로 찾습니다. 꺼진 자식도 찾습니다. 없으면 null.
		/// </summary>
		public static GameObject FindChild(this GameObject gameObj, string path)
		{
			Transform child = gameObj.transform.Find(path);
			return child != null ? child.gameObject : null;
		}

		/// <summary>
		/// 자식들 중에서(깊이 우선) 이름이 name 인 것을 찾습니다. 없으면 null.
		/// </summary>
		public static GameObject FindChildByName(this GameObject gameObj, string name)
		{
			Transform child = gameObj.transform.FindChildByName(name);
			return child != null ? child.gameObject : null;
		}
	}
}
