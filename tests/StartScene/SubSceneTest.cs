using ClientMV;
using Melvezo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.StartScene
{
	[Collection("Engine")]
	public class SubSceneTest
	{
		private static Scene LoadAdditive(string sceneName)
		{
			SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
			EngineLoop.Step();
			// After one step the additive load is the last scene loaded.
			return SceneManager.GetSceneAt(SceneManager.sceneCount - 1);
		}

		// StartSceneModule.LoadSubScenes: SoundScene is loaded beside the start scene and SoundSceneController keeps its
		// objects for the whole game; then SceneManagerEx.RemoveEmptyScenes() unloads the sub-scenes left empty.
		[Fact]
		public void SoundSceneObjectsOutliveSceneChangesAndEmptySubScenesAreUnloaded()
		{
			GameSystem.Cleanup();
			Host.Program.Boot(null);
			// The start's own sub-scene loads come first.
			for (int i = 0; i < 10; i++)
			{
				EngineLoop.Step();
			}
			Scene startScene = SceneManager.GetActiveScene();
			// Gives the start scene an object, so RemoveEmptyScenes keeps it loaded.
			new GameObject("StartSceneCanvas");

			Scene soundScene = LoadAdditive("SoundScene");
			// MasterAudio is made while SoundScene is active, so it belongs to SoundScene. The
			// start scene is then made active again.
			SceneManager.SetActiveScene(soundScene);
			var masterAudio = new GameObject("MasterAudio");
			SceneManager.SetActiveScene(startScene);
			GameSystem.RegisterModule(new SoundSceneController());

			Scene debugInfo = LoadAdditive("DebugInfo");
			SceneManagerEx.RemoveEmptyScenes();
			EngineLoop.Step();
			Assert.False(debugInfo.isLoaded);
			Assert.True(startScene.isLoaded);

			SceneManager.LoadScene("MainMenu");
			EngineLoop.Step();
			// Unity's overloaded null check is true once an object is destroyed, so this proves
			// MasterAudio survived the scene change.
			Assert.True(masterAudio != null);
			Assert.Equal("MasterAudio", GameObject.Find("MasterAudio").name);
			EngineLoop.Quit();
		}
	}
}
