using Melvezo;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ClientMV
{
	/// <summary>
	/// SoundScene(Master Audio 와 가장 먼저 쓰는 사운드들)을 읽은 뒤 등록합니다.
	/// 씬의 오브젝트를 DontDestroyOnLoad 로 옮겨 게임 내내 남기고, 빈 SoundScene 은 SceneManagerEx.RemoveEmptyScenes() 가 내립니다.
	/// </summary>
	public class SoundSceneController : Module
	{
		public const string SCENE_NAME = "SoundScene";

		public override void OnRegistered()
		{
			Scene soundScene = SceneManager.GetSceneByName(SCENE_NAME);
			if (!soundScene.IsValid())
			{
				Debug.LogError("SoundSceneController: " + SCENE_NAME + " is not loaded");
				return;
			}

			foreach (GameObject root in soundScene.GetRootGameObjects())
			{
				Object.DontDestroyOnLoad(root);
			}
		}
	}
}
