using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.ReddotIndicator;
using ClientMV.UI.Friend;
using ClientMV.UI.Modal;
using EvtaRel;
using EvtaRel.Duel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.DuelScene
{
	// The duel the program switches to is opened by the program. An AI practice is started from the friend list's
	// AI entry; MVStateModule loads the duel scene, whose ModuleSetups register the scene's modules (built here), and once
	// the scene has loaded it registers the duel type's modules (DuelFactory.CreateDuelModules) and the scene's main module
	// opens the duel: InitDuel, the battlefield initialized with the leaders, StartDuel.
	[Collection("Engine")]
	public class DuelStartTest
	{
		internal class Listener : Melvezo.Module
		{
			public MVStateModule.StateSwitchComplete Switched;
			public MVStateModule.SwitchToDuelResult Result;

			/// <summary>
			/// Pressing select, as the player would, lets the practice start without the popup's
			/// UI.
			/// </summary>
			[Handler] private void On(ModalModule.OpenDeckSelectPopup msg) { msg.OnClickSelect(); }
			[Handler] private void On(MVStateModule.StateSwitchComplete msg) { Switched = msg; }
			[Handler] private void On(MVStateModule.SwitchToDuelResult msg) { Result = msg; }
		}

		// The duel scene's objects: the battlefield and the ModuleSetups of the scene's modules.
		internal static void BuildDuelScene(Scene scene, LoadSceneMode mode)
		{
			// sceneLoaded fires for every scene that loads; only DuelScene is built.
			if (scene.name != "DuelScene")
				return;
			PresentationDuel.BuildBattlefield();
			TurnTimerTest.BuildTurnMarkers();
			// the mission board the objective controller looks up
			var board = GameObject.Find("Front Layers").transform.Find("Front UI Layer/MissionObjectiveBoard");
			board.gameObject.AddComponent<ClientMV.UI.StateSelector.StateSelector_V3>();
			new GameObject("Content").transform.SetParent(new GameObject("SpecialOps").transform);
			GameObject.Find("SpecialOps").transform.SetParent(board.Find("Corner_TL/InfoGroup"));
			// the slots Battlefield lays out (its SlotLayer's own children) and the blitz card portals
			var battlefield = GameObject.Find("Battlefield").transform;
			// One Slot object is made for each of the Battlefield.Size places.
			for (var i = 0; i < EvtaRel.Duel.Battlefield.Size; i++)
				new GameObject("Slot" + i, typeof(RectTransform), typeof(ClientMV.DuelScene.Slot)).transform.SetParent(battlefield.Find("SlotLayer"));
			foreach (var name in new[] { "MyPortal", "OppPortal" })
				new GameObject(name, typeof(RectTransform), typeof(ClientMV.DuelScene.CardPortal)).transform.SetParent(battlefield.Find("CardPortalLayer"));
			var setups = new GameObject("ModuleSetups");
			// The object stays inactive while the components are added. That way, each ModuleName
			// is set before the components' Awake runs on SetActive(true).
			setups.SetActive(false);
			foreach (var name in new[] { "DuelSceneMainModule", "BattlefieldModule", "CombatShotFactory", "PresentationShotFactory", "TriggerShotFactory", "PresentationInterpreter", "AllOutAttackOptionModule", "ObserveDataModule" })
				setups.AddComponent<ModuleSetup>().ModuleName = name;
			setups.SetActive(true);
			// the end-turn button in the front UI layer
			var button = new GameObject("EndTurnButton", typeof(RectTransform));
			// The button is inactive until its fields are set, so EndTurnButton wakes with them in
			// place.
			button.SetActive(false);
			button.transform.SetParent(new GameObject("Front UI Layer", typeof(RectTransform)).transform);
			button.transform.parent.SetParent(new GameObject("Root").transform);
			var endTurn = button.AddComponent<EndTurnButton>();
			foreach (var (field, type) in new[] { ("button", typeof(Button)), ("timerText", typeof(Text)), ("timerAnimator", typeof(Animator)), ("controllerAniamtor", typeof(Animator)) })
			{
				var part = new GameObject(field, typeof(RectTransform), type);
				part.transform.SetParent(button.transform);
				// The fields are set by name, since the test can't assign them directly.
				PresentationDuel.SetField(endTurn, field, part.GetComponent(type));
			}
			button.SetActive(true);
			// the character prefab (not shipped)
			var character = new GameObject("Character", typeof(RectTransform), typeof(ClientMV.DuelScene.Character));
			character.SetActive(false);
			Resources.Folder["Prefabs/UI/Character"] = character;
		}

		// While in use, the frame loop runs and the duel scene's objects are built on its load (with MVSceneLoadModule and
		// MVStateModule registered, the program loads it and opens the duel it switched to); for a campaign stage, the
		// campaign duel's scene objects and its start popup's prefabs.
		internal sealed class SceneOnLoad : IDisposable
		{
			private readonly Action<Scene, LoadSceneMode> build;

			public SceneOnLoad(bool campaignStage = false)
			{
				EngineLoop.Start("DuelStartTest", "MainUI");
				Scheduler.Clear(); // (presentations a test before left)
				build = campaignStage ? Tests.Screens.CampaignDuelTest.BuildDuelScene : BuildDuelScene;
				// build remembers which handler was added, so Dispose removes the same one.
				SceneManager.sceneLoaded += build;
				if (campaignStage)
					Tests.Screens.CampaignDuelTest.BuildPrefabs();
			}

			public void Dispose()
			{
				SceneManager.sceneLoaded -= build;
				foreach (var prefab in new[] { "Prefabs/UI/Character", "Prefabs/UI/StageStartPopup", "Prefabs/UI/RewardSlot_V2" })
					Resources.Folder.Remove(prefab);
				EngineLoop.Quit();
			}
		}

		// Steps frames until done.
		// Presentations take frames of 1/60 s (a ranked AI match's end to its result some 1600), each pump sleeping 1 ms or
		// more: 2 s on an idle machine, 3.4 s seen on a busy one, near the 5 s a reply may take.
		internal static void Frames(Connected net, Func<bool> done)
		{
			// EndFrame comes before Step in every pump, as in the other frame loops here.
			net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return done(); }, 30000);
		}

		// Steps frames until the duel scene has opened the duel; gives its duel module.
		internal static DuelModule Opened(Connected net)
		{
			// The ?. keeps stepping while the module is missing or has no duel yet.
			Frames(net, () => GameSystem.FindModule<DuelModule>()?.Duel != null);
			return GameSystem.FindModule<DuelModule>();
		}

		// Steps frames until the duel scene shows the campaign stage's start popup, presses its confirm as the player does and
		// steps frames until the duel has started; gives its duel module.
		internal static DuelModule Confirmed(Connected net)
		{
			ClientMV.UI.StageStartPopup popup = null;
			// The popup is captured inside the predicate, so it is at hand once the loop stops.
			Frames(net, () => (popup = UnityEngine.Object.FindObjectOfType<ClientMV.UI.StageStartPopup>()) != null);
			popup.transform.Find("ConfirmButton").GetComponent<Button>().onClick.Invoke();
			var module = Opened(net);
			// Turn > 0 marks the duel as started.
			Frames(net, () => module.Duel.Turn > 0);
			return module;
		}

		// Boots the game's modules on the game-server stand-in, presses the friend list's AI entry and steps frames until the
		// duel scene has loaded.
		internal static Connected StartAIPractice(Listener seen, bool twoAIs = false, bool saveObserveData = false)
		{
			EngineLoop.Start("DuelStartTest", "MainUI");
			Scheduler.Clear(); // (presentations a test before left)
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 3);
			user.AddCard("SpiderManPeterParker", 1);
			// Twelve copies of the one card the user owns.
			user.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("SpiderManPeterParker", 12).ToList());
			user.SetAIPracticeRewards(new List<string[]> { new[] { "money", "Gold", "50" } }, new List<string[]> { new[] { "money", "Gold", "10" } });
			var data = new ServerDataModule();
			var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new MailModule(),
				new RewardModule(), new HistoryModule(), new DuelSceneEndModule(), new ReddotIndicatorModule(), new FriendUIModule(),
				new MVSceneLoadModule(), new MVStateModule(), seen);
			// AutoPVE plays the player's side too
			GameSystem.Config.SetBool("AutoPVE", twoAIs);
			GameSystem.Config.SetBool("SaveObserveData", saveObserveData);
			// The user's data must arrive before the AI request is dispatched.
			net.PumpUntil(() => data.User != null);
			// The handler is attached only for this switch, so the duel scene is built on its load
			// and later loads are left alone.
			SceneManager.sceneLoaded += BuildDuelScene;
			new FriendUIModule.AiDuelRequest { stageId = JoinBattleLineModule.TUTORIAL_AI_PRACTICE_ID }.Dispatch();
			net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return seen.Switched?.State == MVStateModule.State.Duel; });
			SceneManager.sceneLoaded -= BuildDuelScene;
			return net;
		}

		[Fact]
		public void TheDuelSceneOpensTheAIPracticeItSwitchedTo()
		{
			var seen = new Listener();
			try
			{
				using (StartAIPractice(seen))
				{
					var duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;
					Assert.IsType<AIPracticeDuelModule>(GameSystem.FindModule<DuelModule>());
					Assert.True(duel.HasFlag(DuelFlag.DuelStarted));
					// Turn 1, with Player1 as my side.
					Assert.Equal(new object[] { DuelType.PVE, 1, PlayerNo.Player1 }, new object[] { duel.DuelType, duel.Turn, GameSystem.FindModule<BattlefieldModule>().MyPlayerNo });
				}
			}
			finally
			{
				// The finally block cleans up even when an assert fails inside the using.
				Resources.Folder.Remove("Prefabs/UI/Character");
				EngineLoop.Quit();
			}
		}

		// The player's own main phase makes the end-turn button interactable; pressing it ends the phase through the duel
		// module, the phases no one plays go on, and the turn goes to the AI, whose turn leaves the button off.
		[Fact]
		public void TheEndTurnButtonEndsThePlayersMainPhase()
		{
			var seen = new Listener();
			try
			{
				using (var net = StartAIPractice(seen))
				{
					var main = GameSystem.FindModule<DuelSceneMainModule>();
					var duel = main.Duel;
					var button = main.EndTurnButton;
					// Interactable is the sign that it is my main phase.
					net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return button.Interactable; });
					Assert.Equal(new object[] { Phase.MainPhase, PlayerNo.Player1 }, new object[] { duel.Phase, duel.TurnSide });

					button.Button.OnPointerClick(new PointerEventData(null));
					net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return duel.TurnSide == PlayerNo.Player2; });
					Assert.False(button.Interactable);
				}
			}
			finally
			{
				Resources.Folder.Remove("Prefabs/UI/Character");
				EngineLoop.Quit();
			}
		}

		// Two AIs (AutoPVE plays the player's side too) play the opened practice on the frame loop alone: the phases no one
		// plays end once their presentation has played, the AIs end their main phases, and the ended duel goes to its result.
		// The AIs' choices are random and may hold each other off for hundreds of turns: past turn 150 the player gives up
		// (the duel module's GiveUpDuel, as the debug menu's Lose).
		[Fact]
		public void AnAIPracticePlaysOnTheFrameLoopToItsResult()
		{
			var seen = new Listener();
			// One second per frame lets presentations finish in few steps. The finally block
			// restores 1/60 s for later tests.
			EngineLoop.FrameSeconds = 1f;
			try
			{
				using (var net = StartAIPractice(seen, true))
				{
					var duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;
					var gaveUp = false;
					// 20000 steps caps the loop if no result comes.
					for (var i = 0; i < 20000 && seen.Result == null; i++)
					{
						// gaveUp makes GiveUpDuel run only once, and never after the duel has
						// ended.
						if (!gaveUp && duel.Turn > 150 && !duel.IsDuelEnd)
						{
							gaveUp = true;
							GameSystem.FindModule<DuelModule>().GiveUpDuel();
						}
						GameSystem.Update();
						GameSystem.EndFrame();
						EngineLoop.Step();
						// Once the duel has ended, each step waits 1 ms so the steps left also
						// give the result time to arrive.
						System.Threading.Thread.Sleep(duel.IsDuelEnd ? 1 : 0);
					}

					Assert.True(duel.IsDuelEnd);
					Assert.True(duel.Turn > 1);
					// IsWin must match the duel's winner, whether the duel was played out or given
					// up.
					Assert.Equal(duel.Winner == PlayerNo.Player1, seen.Result.IsWin);
				}
			}
			finally
			{
				Resources.Folder.Remove("Prefabs/UI/Character");
				EngineLoop.FrameSeconds = 1f / 60f;
				EngineLoop.Quit();
			}
		}
	}
}
