using System;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI;
using ClientMV.UI.StateSelector;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// Campaign duels: a campaign stage started from the world map opens its duel, whose scenario
	// (Data/Scenario/Stage/Scenario_<stage>) shows the stage's start popup (ShowMissionStartPopup -> StoryDuelModule ->
	// ModalModule.OpenCampaignStartMessage -> StageStartPopup.InitForCampaign); its confirm ends the interrupt and starts
	// the duel.
	[Collection("Engine")]
	public class CampaignDuelTest
	{
		/// <summary>
		/// Creates a named object with the given components under parent.
		/// </summary>
		private static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var go = new GameObject(name, components);
			go.transform.SetParent(parent.transform);
			return go;
		}

		// The StageStartPopup and RewardSlot_V2 prefabs (not shipped) with what InitForCampaign reads: the popup's own canvas,
		// the battlefield background with no textures, the illustration and leader card views, texts with a font, the
		// selectors' (empty) status lists; the reward slot's card views.
		internal static void BuildPrefabs()
		{
			var assets = new GameObject("Assets");
			// The holder stays inactive and survives scene loads, so the templates outlive the
			// switches to the world map and duel scenes and are never live themselves.
			assets.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(assets);
			var popup = SceneObjects.Build("StageStartPopup", typeof(StageStartPopup), assets);
			popup.AddComponent<Canvas>();
			popup.transform.Find("IllustBG").gameObject.AddComponent<RemapImage>();
			foreach (var mask in new[] { "LeaderCharacterMask", "CharacterMask" })
			{
				var card = popup.transform.Find(mask + "/CARD_Leader").gameObject;
				foreach (var name in new[] { "Character", "Background" })
					Child(card, name, typeof(RectTransform), typeof(Image), typeof(RemapImage));
				Child(card, "FxRoot", typeof(RectTransform));
				card.AddComponent<CardViewLeaderLayout>();
			}
			typeof(ClientMV.DuelScene.BattlefieldBackground).GetField("data", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.SetValue(popup.GetComponentInChildren<ClientMV.DuelScene.BattlefieldBackground>(true), new System.Collections.Generic.List<ClientMV.DuelScene.BattlefieldBackground.TextureData>());
			// Each selector gets an empty list of its own field type.
			var statusList = typeof(StatusSelector).GetField("statusList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			foreach (var selector in popup.GetComponentsInChildren<StatusSelector>(true))
				statusList.SetValue(selector, Activator.CreateInstance(statusList.FieldType));
			Resources.Folder["Prefabs/UI/StageStartPopup"] = popup;

			var slot = Child(assets, "RewardSlot_V2", typeof(RectTransform), typeof(StateSelector_V3));
			SceneObjects.Build("CARD_Compact_RT", typeof(CardViewImage), slot).AddComponent<ShowDetailCardPointerHandler>();
			SceneObjects.Build("CARD_Leader_Compact", typeof(CardViewImage), slot);
			foreach (var name in new[] { "TitleText", "CountText" })
				SceneObjects.Build(name, typeof(Text), slot);
			slot.AddComponent<RewardSlot_V2>();
			Resources.Folder["Prefabs/UI/RewardSlot_V2"] = slot;
			foreach (var text in assets.GetComponentsInChildren<Text>(true))
				text.font = new Font { name = "Arial" };
		}

		// The duel scene's objects (DuelStartTest's), with the mission objective board that a stage duel's ObjectiveController
		// looks up (on the turn markers' board).
		internal static void BuildDuelScene(Scene scene, LoadSceneMode mode)
		{
			Tests.DuelScene.DuelStartTest.BuildDuelScene(scene, mode);
			// Other scenes get only DuelStartTest's objects. The board lookups need the duel
			// scene's front layer, built just before.
			if (scene.name == "DuelScene")
				BuildObjectiveBoard();
		}

		internal static void BuildObjectiveBoard()
		{
			// Needs the front UI layer built by DuelStartTest.BuildDuelScene.
			var front = GameObject.Find("Front Layers/Front UI Layer");
			var board = front.transform.Find("MissionObjectiveBoard").gameObject;
			board.AddComponent<StateSelector_V3>();
			var info = board.transform.Find("Corner_TL/InfoGroup").gameObject;
			info.AddComponent<VerticalLayoutGroup>();
			info.AddComponent<ContentSizeFitter>();
			var specialOps = Child(info, "SpecialOps");
			Child(specialOps, "Content");
			Child(Child(specialOps, "TitleBar"), "DifficultyGroup", typeof(StateSelector_V3));
			Child(Child(Child(info, "Challenge"), "Content"), "TextTitle", typeof(Text));
			Child(Child(Child(front, "DangerDetectionBoard"), "Area"), "TextDescription", typeof(Text));
		}

		// The world map auto-starts stage 100001 (Stage.Start on the server): the duel scene opens its duel, which waits at
		// turn 0 behind the stage's start popup; the popup's confirm starts it, and it plays on to the player's main phase.
		[Fact]
		public void ACampaignStageShowsItsStartPopupAndItsConfirmStartsTheDuel()
		{
			var mainUI = EngineLoop.Start("CampaignDuelTest", "MainUI");
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 3);
			// Every campaign stage is known to the server, in ascending id order.
			user.AddStages("story", DB.CampaignStageDataManager.stageDataTable.Keys.OrderBy(id => id).Select(id => id.ToString()).ToList());
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// Story progress at 100000 matches the map's initial stage below, with 100001 to be
			// auto-started.
			user.Document.Add(UserState.StageTypeId, "story", null, "100000", "100000", now, now, "100000");
			var data = new ServerDataModule();
			var seen = new Tests.DuelScene.DuelStartTest.Listener();
			try
			{
				using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(),
					new StoryModule(), new StoryHistoryModule(), new ClientMV.UI.Modal.ModalModule(), new MVSceneLoadModule(), new MVStateModule(), seen))
				{
					// the MainUI scene's UITutorial object and TutorialModule, which the start registers after MainUI
					Tests.Boot.StartFlowTest.AddSceneObjects(mainUI, LoadSceneMode.Single);
					// Kept across the switch to the world map.
					UnityEngine.Object.DontDestroyOnLoad(GameObject.Find("UITutorial"));
					GameSystem.RegisterModule(new TutorialModule());
					net.PumpUntil(() => data.User != null);
					BuildPrefabs();
					new MVStateModule.SwitchToWorldmap { InitialStageID = 100000, AutoStartStageID = 100001 }.Dispatch();
					// The world map's objects and module are set up only once the state is
					// Worldmap.
					net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return seen.Switched?.State == MVStateModule.State.Worldmap; });
					WorldmapTest.BuildScene();
					GameSystem.DynamicRegisterModule("WorldmapMainModule");
					// Hooked before the auto-start loads the duel scene, so its objects are built
					// on load.
					SceneManager.sceneLoaded += BuildDuelScene;
					StageStartPopup popup = null;
					net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); popup = UnityEngine.Object.FindObjectOfType<StageStartPopup>(); return popup != null; });
					SceneManager.sceneLoaded -= BuildDuelScene;
					var duel = GameSystem.FindModule<DuelModule>().Duel;
					// Turn 0 shows the duel is held behind the popup.
					Assert.Equal(new[] { 100001, 0 }, new[] { duel.StageID, duel.Turn });

					popup.transform.Find("ConfirmButton").GetComponent<Button>().onClick.Invoke();
					var endTurn = GameSystem.FindModule<ClientMV.DuelScene.DuelSceneMainModule>().EndTurnButton;
					// The end-turn button becomes interactable once the player's main phase is
					// reached.
					net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return endTurn.Interactable; });
					Assert.True(duel.HasFlag(EvtaRel.Duel.DuelFlag.DuelStarted));
					Assert.Equal(new object[] { EvtaRel.Phase.MainPhase, duel.MyPlayerNo }, new object[] { duel.Phase, duel.TurnSide });
				}
			}
			finally
			{
				// Removed even on failure so later tests do not find these prefabs.
				Resources.Folder.Remove("Prefabs/CampaignMode/StageMap");
				Resources.Folder.Remove("Prefabs/UI/StageStartPopup");
				Resources.Folder.Remove("Prefabs/UI/RewardSlot_V2");
				EngineLoop.Quit();
			}
		}

		// A player who has played with a deck (RecentDeckHandler keeps it; this practice deck is led by PlayerMale01, no card)
		// starts the stage with it: the confirm puts its leader on the battlefield as the duel's open does (a leader that is no
		// card shows as Dummy; the confirm threw) and starts the duel.
		[Fact]
		public void TheConfirmStartsTheStageWithTheRecentDecksLeader()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 3);
			user.AddStages("story", DB.CampaignStageDataManager.stageDataTable.Keys.OrderBy(id => id).Select(id => id.ToString()).ToList());
			var data = new ServerDataModule();
			try
			{
				using (new Tests.DuelScene.DuelStartTest.SceneOnLoad(true))
				using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new StoryModule(),
					new StoryHistoryModule(), new ClientMV.UI.Modal.ModalModule(), new MVSceneLoadModule(), new MVStateModule()))
				{
					net.PumpUntil(() => data.User != null);
					// A 12-card practice deck led by PlayerMale01, kept as the recent PVE deck.
					RecentDeckHandler.SaveCurrentDuel(new EvtaRel.DeckInfo("Deck 1", "PlayerMale01", Enumerable.Repeat(new EvtaRel.CardInfo("SpiderManPeterParker", 1), 12).ToList()), EvtaRel.Duel.DuelType.PVE);
					ClientMV.DuelScene.DuelFactory.CreateDuel(DB.CampaignStageDataManager.GetStageDataByID(100000));
					var duel = Tests.DuelScene.DuelStartTest.Confirmed(net).Duel;
					Assert.Equal("PlayerMale01", duel.UserPlayer.Leader.Name);
					// PlayerMale01 is no card, so the battlefield shows the leader as Dummy.
					Assert.Equal("Dummy", GameSystem.FindModule<ClientMV.DuelScene.BattlefieldModule>().MyLeader.Card.Name);
				}
			}
			finally
			{
				// The kept recent deck would otherwise carry into later tests.
				PlayerPrefs.DeleteKey("RecentDeck");
			}
		}
	}
}
