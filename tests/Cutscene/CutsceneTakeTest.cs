using ClientMV.Cutscene;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using IxmeZa;
using Melvezo;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Cutscene
{
	// A PlayCutsceneMessage plays its takes through CutsceneController on the frame loop: the worldmap dialogue opens
	// (its DialogueSetting take turns the dim off), a Hold take holds the cutscene until the player taps, then the End
	// take closes it, the layer hides and the message's OnComplete reports the end.
	[Collection("Engine")]
	public class CutsceneTakeTest
	{
		private static void Steps(int frames)
		{
			for (int i = 0; i < frames; i++)
				EngineLoop.Step();
		}

		[Fact]
		public void HoldTakeWaitsForTheTapAndTheEndIsReported()
		{
			GameSystem.Cleanup();
			Host.Program.Boot(null);
			EngineLoop.Step();
			BundleResources.LocalPath = System.AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();

			// Scenes and prefabs are not written: the objects the controller looks up, and the worldmap box templates.
			var layer = new GameObject("Cutscene Layer");
			layer.transform.SetParent(new GameObject("Front UI Layer").transform);
			// The boot goes on loading its sub-scenes (single), which would take the layer away.
			Object.DontDestroyOnLoad(layer.transform.parent.gameObject);
			new GameObject("TouchToProceedText", typeof(RectTransform), typeof(Text)).transform.SetParent(layer.transform);
			new GameObject("TouchToProceedTextBottomRightTransform", typeof(RectTransform)).transform.SetParent(layer.transform);
			new GameObject("TouchToProceedTextBottomCenterTransform", typeof(RectTransform)).transform.SetParent(layer.transform);
			new GameObject("Button_SKIP", typeof(Button)).transform.SetParent(layer.transform);
			new GameObject("Button_AutoPlay", typeof(Toggle)).transform.SetParent(layer.transform);
			var templates = new GameObject("CharacterBox Templates");
			new GameObject("CharacterBox World").transform.SetParent(templates.transform);
			Resources.Folder["Prefabs/Cutscene/CharacterBox Templates"] = templates;
			try
			{
				GameSystem.RegisterModule(new CutsceneController());
				bool ended = false;
				new PlayCutsceneMessage
				{
					Type = CutsceneType.WorldmapDialogue,
					JsonString = "[{\"$type\":\"DialogueSetting\",\"UseDimStart\":false,\"UseDimEnd\":false},{\"$type\":\"Hold\"}]",
					OnComplete = () => ended = true,
				}.Dispatch();
				// Ten frames let the dialogue open and reach the Hold take.
				Steps(10);

				Assert.True(layer.activeSelf);
				// The worldmap dialogue puts a "Dialogue" object under the layer.
				Assert.NotNull(layer.transform.Find("Dialogue"));
				Assert.False(ended);

				// The tap is an MVUIUp sent to the path "Front UI Layer/Cutscene Skip". Ten more
				// frames let the End take close the cutscene.
				GameSystem.Dispatch(new MVUIInputModule.MVUIUp(), "Front UI Layer/Cutscene Skip");
				Steps(10);

				Assert.True(ended);
				Assert.False(layer.activeSelf);
			}
			finally
			{
				Resources.Folder.Remove("Prefabs/Cutscene/CharacterBox Templates");
				// Quit sits in finally, so a failed assert still ends the loop before the next
				// test starts it.
				EngineLoop.Quit();
			}
		}
	}
}
