using System;
using System.Linq;
using System.Reflection;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI;
using ClientMV.Worldmap;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// The world map: a stage's result (DuelResultSceneModule's next stage) or the tutorial switches to the world map
	// with InitialStageID/AutoStartStageID; MVStateModule keeps the switch, the world map scene's ModuleSetup registers
	// WorldmapMainModule by name, which opens the initial stage's map (the StageMap prefab) and starts the asked stage
	// after the map's delay: Stage.Start on the game-server stand-in, then MVStateModule.SwitchToDuel for that stage.
	[Collection("Engine")]
	public class WorldmapTest
	{
		private class Listener : Melvezo.Module
		{
			public MVStateModule.StateSwitchComplete Switched;
			public MVStateModule.SwitchToDuel Duel;
			public MVStateModule.SwitchToDuelResult Result;

			[Handler] private void On(MVStateModule.StateSwitchComplete msg) { Switched = msg; }
			[Handler] private void On(MVStateModule.SwitchToDuel msg) { Duel = msg; }
			[Handler] private void On(MVStateModule.SwitchToDuelResult msg) { Result = msg; }
		}

		private static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var go = new GameObject(name, components);
			go.transform.SetParent(parent.transform);
			return go;
		}

		private static void SetField(object target, string name, object value)
		{
			// Private instance fields only. A wrong name gives a null FieldInfo, and the SetValue
			// call throws NullReferenceException.
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		// The world map scene's objects the module looks up, and the StageMap prefab's parts its Initialize reads.
		internal static void BuildScene()
		{
			var canvas = new GameObject("WorldmapCanvas", typeof(RectTransform), typeof(Canvas));
			new GameObject("WorldmapCamera", typeof(Camera));
			Child(canvas, "ProgressMap", typeof(RectTransform));
			var transition = Child(canvas, "Transition");
			Child(transition, "PrevRT", typeof(RawImage));
			Child(transition, "NextRT", typeof(RawImage));
			Child(canvas, "InputBlock");

			var assets = new GameObject("Assets");
			// Inactive, so the prefab and the slot sample stay templates instead of live objects.
			assets.SetActive(false);
			var prefab = Child(assets, "StageMap", typeof(RectTransform));
			foreach (var name in new[] { "ChapterNumberText", "AreaNameText", "ChapterTitleText" })
				Child(prefab, name, typeof(Text)).GetComponent<Text>().font = new Font { name = "Arial" };
			Child(Child(Child(prefab, "Background"), "Mask"), "Image", typeof(Image));
			Child(prefab, "StageArrowButton_L", typeof(Button));
			Child(prefab, "StageArrowButton_R", typeof(Button));
			var scroll = Child(prefab, "ScrollRect", typeof(RectTransform)).AddComponent<MVScrollRect>();
			scroll.viewport = (RectTransform)Child(scroll.gameObject, "Viewport", typeof(RectTransform)).transform;
			var content = Child(scroll.viewport.gameObject, "Content", typeof(RectTransform), typeof(HorizontalLayoutGroup));
			scroll.content = (RectTransform)content.transform;
			// These MVScrollRect fields are private, so they are set by reflection.
			SetField(scroll, "contentLayoutGroup", content.GetComponent<HorizontalLayoutGroup>());
			SetField(scroll, "slotSample", Child(assets, "Slot", typeof(RectTransform)));
			prefab.AddComponent<StageMap>();
			// The path the world map module loads the prefab from. The finally removes it again.
			Resources.Folder["Prefabs/CampaignMode/StageMap"] = prefab;
		}

		// The result of stage 100000 won goes on to the next: the world map opens at 100000 and starts 100001, whose duel the
		// duel scene opens behind its start popup; the player's moves win it (TutorialTest.Play) and its finish on the server
		// records it, and the result screen follows.
		[Fact]
		public void TheWorldmapStartsTheStageTheSwitchAsksForAndThePlayerWinsIt()
		{
			var mainUI = EngineLoop.Start("WorldmapTest", "MainUI");
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 3);
			user.AddStages("story", DB.CampaignStageDataManager.stageDataTable.Keys.OrderBy(id => id).Select(id => id.ToString()).ToList());
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// Stage 100000 is recorded as started and finished, so 100001 is the next to play.
			// Field 0 later holds the stage started, and field 2 the highest finished.
			user.Document.Add(UserState.StageTypeId, "story", null, "100000", "100000", now, now, "100000");
			var data = new ServerDataModule();
			var seen = new Listener();
			try
			{
				using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(),
					new StoryModule(), new StoryHistoryModule(), new ClientMV.UI.Modal.ModalModule(), new MailModule(), new RewardModule(), new ClientMV.DuelScene.DuelSceneEndModule(),
					new MVSceneLoadModule(), new MVStateModule(), seen))
				{
					// the MainUI scene's UITutorial object and TutorialModule, which the start registers after MainUI
					Tests.Boot.StartFlowTest.AddSceneObjects(mainUI, UnityEngine.SceneManagement.LoadSceneMode.Single);
					// Kept across the switch to the world map scene.
					UnityEngine.Object.DontDestroyOnLoad(GameObject.Find("UITutorial"));
					GameSystem.RegisterModule(new TutorialModule());
					net.PumpUntil(() => data.User != null);
					CampaignDuelTest.BuildPrefabs();
					// Builds the duel scene's objects as that scene loads. The finally unhooks it
					// so other tests' scene loads are not affected.
					UnityEngine.SceneManagement.SceneManager.sceneLoaded += CampaignDuelTest.BuildDuelScene;
					new MVStateModule.SwitchToWorldmap { InitialStageID = 100000, AutoStartStageID = 100001 }.Dispatch();
					// Each pump also ends the frame and steps the engine, or the scene switch
					// never completes.
					net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return seen.Switched != null; });
					// Built only once the switch has completed, so the objects sit in the scene
					// the switch loaded.
					BuildScene();
					// Registers by name as the scene's ModuleSetup does. It returns false if no
					// module of that name is found.
					Assert.True(GameSystem.DynamicRegisterModule("WorldmapMainModule"));
					net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return seen.Duel != null; });

					Assert.Equal(100001, seen.Duel.DuelParameter.stageID);
					Assert.Equal("100001", user.Document.Find(UserState.StageTypeId, "story").Fields[0]);

					Tests.Boot.TutorialTest.Play(net);
					Tests.DuelScene.DuelStartTest.Frames(net, () => seen.Result != null);
					Assert.True(seen.Result.IsWin);
					Assert.Equal("100001", user.Document.Find(UserState.StageTypeId, "story").Fields[2]); // maxFinished
				}
			}
			finally
			{
				UnityEngine.SceneManagement.SceneManager.sceneLoaded -= CampaignDuelTest.BuildDuelScene;
				// Every prefab this test and CampaignDuelTest.BuildPrefabs put in the folder,
				// removed so later tests start without them.
				foreach (var prefab in new[] { "Prefabs/CampaignMode/StageMap", "Prefabs/UI/StageStartPopup", "Prefabs/UI/RewardSlot_V2", "Prefabs/UI/Character" })
					Resources.Folder.Remove(prefab);
				EngineLoop.Quit();
			}
		}
	}
}
