using UnityEngine;
using UnityEngine.SceneManagement;

namespace Melvezo
{
	/// <summary>
	/// 경로("Root/Child/Grandchild")로 씬의 오브젝트를 찾고 없앱니다.
	/// </summary>
	public static class GameObjectEx
	{
		/// <summary>
		/// 활성 오브젝트를 경로로 찾습니다 (GameObject.Find 와 같이).
		/// </summary>
		public static GameObject Find(string path)
		{
			return GameObject.Find(path);
		}

		/// <summary>
		/// 경로의 활성 오브젝트에 붙은 T. 오브젝트나 컴포넌트가 없으면 null.
		/// </summary>
		public static T Find<T>(string path) where T : Component
		{
			GameObject gameObj = GameObject.Find(path);
			return gameObj != null ? gameObj.GetComponent<T>() : null;
		}

		/// <summary>
		/// 꺼져 있는 오브젝트까지 경로로 찾습니다. 첫 이름은 열린 씬들의 루트 오브젝트.
		/// </summary>
		public static GameObject SearchByPath(string path)
		{
			string[] tokens = path.Split(Separator.SLASH_SEPARATOR, System.StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length == 0)
			{
				return null;
			}

			for (int i = 0; i < SceneManager.sceneCount; ++i)
			{
				foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
				{
					if (root.name != tokens[0])
					{
						continue;
					}

					if (tokens.Length == 1)
					{
						return root;
					}

					Transform found = root.transform.Find(string.Join("/", tokens, 1, tokens.Length - 1));
					if (found != null)
					{
						return found.gameObject;
					}
				}
			}
			return null;
		}

		public static void Destroy(GameObject gameObj)
		{
			if (gameObj != null)
			{
				Object.Destroy(gameObj);
			}
		}
	}
}
