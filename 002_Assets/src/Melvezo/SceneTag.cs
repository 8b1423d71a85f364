/*
 * Keeps string tags for the active scene on a hidden root object named OBJ_NAME. The object is
 * created on first use if no root has that name. Each static call searches the active scene's
 * roots again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Melvezo
{
	public class SceneTag : MonoBehaviour
	{
		// 객체가 이름을 사용합니다. 변경하시려면 SceneTag를 사용하는 부분을 함꼐 변경해 주세요.
		private const string OBJ_NAME = "#SceneTag#";
		/// <summary>
		/// Add returns false for a tag already present, and Remove returns false for one absent.
		/// </summary>
		private HashSet<string> tags = new HashSet<string>();

		public static bool Add(string tag)
		{
			var sceneTag = GetSceneTagComponent();
			return sceneTag.tags.Add(tag);
		}

		public static bool Remove(string tag)
		{
			var sceneTag = GetSceneTagComponent();
			return sceneTag.tags.Remove(tag);
		}

		public static bool Contains(string tag)
		{
			var sceneTag = GetSceneTagComponent();
			return sceneTag.tags.Contains(tag);
		}

		private static SceneTag GetSceneTagComponent()
		{
			// A shared static buffer is reused for the root-object query on every call.
			gameObjBuffer.Clear();

			var scene = SceneManager.GetActiveScene();
			scene.GetRootGameObjects(gameObjBuffer);

			foreach (var obj in gameObjBuffer)
			{
				if (obj.name == OBJ_NAME)
					return obj.GetComponent<SceneTag>();
			}

			// 저장하지 않습니다. inspector로 찾아보는 것을 방지합니다.
			var newObject = new GameObject(OBJ_NAME);
			// Hidden from the hierarchy and never saved with the scene.
			newObject.hideFlags = HideFlags.HideAndDontSave;
			return newObject.AddComponent<SceneTag>();
		}

		private static List<GameObject> gameObjBuffer = new List<GameObject>();
	}
}
