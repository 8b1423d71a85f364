using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Melvezo
{
	/// <summary>
	/// 여러 씬을 겹쳐 읽는(Additive) 동안 쓰는 씬 도우미.
	/// </summary>
	public static class SceneManagerEx
	{
		/// <summary>
		/// 오브젝트가 하나도 남지 않은 씬(내용을 DontDestroyOnLoad 로 옮긴 SoundScene, DebugInfo 같은 보조 씬)을 내립니다.
		/// 활성 씬은 남깁니다.
		/// </summary>
		public static void RemoveEmptyScenes()
		{
			Scene activeScene = SceneManager.GetActiveScene();
			List<Scene> emptyScenes = new List<Scene>();

			for (int i = 0; i < SceneManager.sceneCount; ++i)
			{
				Scene scene = SceneManager.GetSceneAt(i);
				if (scene != activeScene && scene.isLoaded && scene.rootCount == 0)
				{
					emptyScenes.Add(scene);
				}
			}

			foreach (Scene scene in emptyScenes)
			{
				SceneManager.UnloadSceneAsync(scene);
			}
		}
	}
}
