using UnityEngine;

namespace Melvezo
{
	public static class GameObjectExtMethod
	{
		/// <summary>
		/// 같은 부모 아래에 복제하고 이름을 name 으로 바꿉니다.
		/// </summary>
		public static GameObject Clone(this GameObject gameObj, string name)
		{
			GameObject clone = Object.Instantiate(gameObj, gameObj.transform.parent, false);
			clone.name = name;
			return clone;
		}

		/// <summary>
		/// 자신부터 자식으로 내려가며 T 를 찾습니다. 꺼진 자식도 봅니다. 없으면 null.
		/// </summary>
		public static T FindDownward<T>(this GameObject gameObj) where T : Component
		{
			return gameObj.GetComponentInChildren<T>(true);
		}

		public static T GetOrAddComponent<T>(this GameObject gameObj) where T : Component
		{
			T component = gameObj.GetComponent<T>();
			return component != null ? component : gameObj.AddComponent<T>();
		}

		public static Component GetOrAddComponent(this GameObject gameObj, System.Type type)
		{
			Component component = gameObj.GetComponent(type);
			return component != null ? component : gameObj.AddComponent(type);
		}

		/// <summary>
		/// 자식을 경로("Child/Grandchild")로 찾습니다. 꺼진 자식도 찾습니다. 없으면 null.
		/// </summary>
		public static GameObject FindChild(this GameObject gameObj, string path)
		{
			Transform child = gameObj.transform.Find(path);
			return child != null ? child.gameObject : null;
		}

		public static T FindChild<T>(this GameObject gameObj, string path) where T : Component
		{
			GameObject child = gameObj.FindChild(path);
			return child != null ? child.GetComponent<T>() : null;
		}

		public static Component FindChild(this GameObject gameObj, System.Type type, string path)
		{
			GameObject child = gameObj.FindChild(path);
			return child != null ? child.GetComponent(type) : null;
		}

		public static void Destroy(this GameObject gameObj)
		{
			UnityEngine.Object.Destroy(gameObj);
		}

		/// <summary>
		/// 자식들 가운데(손자까지 깊이 우선) 이름이 name 인 첫 오브젝트. 꺼진 자식도 찾습니다. 없으면 null.
		/// </summary>
		public static GameObject FindChildByName(this GameObject gameObj, string name)
		{
			Transform child = gameObj.transform.FindChildByName(name);
			return child != null ? child.gameObject : null;
		}

		public static T FindChildByName<T>(this GameObject gameObj, string name) where T : Component
		{
			return gameObj.transform.FindChildByName<T>(name);
		}

		public static Component FindChildByName(this GameObject gameObj, System.Type type, string name)
		{
			Transform child = gameObj.transform.FindChildByName(name);
			return child != null ? child.GetComponent(type) : null;
		}

		/// <summary>
		/// 이름이 name 인 빈 자식 오브젝트를 만들어 붙입니다 (레이어는 부모를 따릅니다).
		/// </summary>
		public static GameObject AddChild(this GameObject gameObj, string name)
		{
			var child = new GameObject(name);
			child.layer = gameObj.layer;
			child.transform.SetParent(gameObj.transform, false);
			return child;
		}

		public static void SetLayer(this GameObject gameObj, int layer, bool recursive = false)
		{
			gameObj.layer = layer;
			if (recursive)
			{
				foreach (Transform child in gameObj.transform)
				{
					child.gameObject.SetLayer(layer, true);
				}
			}
		}

		public static void SetLayer(this GameObject gameObj, string layerName, bool recursive = false)
		{
			gameObj.SetLayer(LayerMask.NameToLayer(layerName), recursive);
		}

		public static void ToggleActive(this GameObject gameObj)
		{
			gameObj.SetActive(!gameObj.activeSelf);
		}

		/// <summary>
		/// 계층 이름. fullPath 면 루트부터의 경로 "Root/Child/Self", 아니면 자기 이름.
		/// </summary>
		public static string GetHierarchyName(this GameObject gameObj, bool fullPath)
		{
			return fullPath ? gameObj.transform.GetFullName() : gameObj.name;
		}

		/// <summary>
		/// root 아래에서의 경로 "Child/Self" (root 는 넣지 않습니다). root 아래가 아니면 루트부터의 경로.
		/// </summary>
		public static string GetHierarchyName(this GameObject gameObj, GameObject root)
		{
			string name = gameObj.name;
			for (Transform parent = gameObj.transform.parent; parent != null; parent = parent.parent)
			{
				if (root != null && parent == root.transform)
				{
					break;
				}
				name = parent.name + "/" + name;
			}
			return name;
		}

		/// <summary>
		/// child 를 이 GameObject 의 자식으로 붙입니다 (로컬 위치 유지).
		/// </summary>
		public static void AttachChild(this GameObject gameObj, GameObject child)
		{
			child.transform.SetParent(gameObj.transform, false);
		}
	}
}
