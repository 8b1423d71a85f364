using System;
using System.Collections;
using System.Linq;
using System.Threading;
using ClientMV;
using ClientMV.Data;
using ClientMV.Cutscene;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Protocol;
using ClientMV.UI.StateSelector;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Tests.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ZenviRen;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;

namespace Tests.Boot
{
	// The tutorial: JoinBattleLineModule leads a new user through the tutorial stages 100000-100002 (comics,
	// registration, world map auto-starts); StoryModule reports only the last stage to the server (TutorialClear records
	// 100001 by a start and finish of its own); once 100002 is finished LoginModule's login reports IsTutorialEnd and the
	// start goes to the main menu (TryUpdateTutorialProgressFromUserData false).
	[Collection("Engine")]
	public class TutorialTest : IDisposable
	{
		// The states the tutorial switches to, which MVStateModule loads the scenes of (built by AddScenes); cutscenes play
		// to their end.
		private class Listener : Module
		{
			public MVStateModule.SwitchToCampaignComics Comics;
			public MVStateModule.SwitchToDuel Duel;
			public MVStateModule.SwitchToWorldmap Worldmap;
			public MVStateModule.SwitchToDuelResult Result;
			public MVStateModule.State Switched;

			[Handler] private void On(MVStateModule.SwitchToCampaignComics msg) { Comics = msg; }
			[Handler] private void On(MVStateModule.SwitchToDuel msg) { Duel = msg; }
			[Handler] private void On(MVStateModule.SwitchToWorldmap msg) { Worldmap = msg; }
			[Handler] private void On(MVStateModule.SwitchToDuelResult msg) { Result = msg; }
			[Handler] private void On(MVStateModule.StateSwitchComplete msg) { Switched = msg.State; }
			[Handler] private void On(PlayCutsceneMessage msg) { msg.OnComplete?.Invoke(); }
		}

		public TutorialTest()
		{
			// AddScenes is hooked before any scene loads, so each scene gets its objects built
			// before its modules look them up. Dispose unhooks it, so later tests in the "Engine"
			// collection load scenes without it.
			SceneManager.sceneLoaded += AddScenes;
		}

		public void Dispose()
		{
			SceneManager.sceneLoaded -= AddScenes;
			// Resources.Folder keeps its entries across tests, so these prefab paths are removed
			// and a later test does not find this test's prefabs.
			foreach (var prefab in new[] { "Prefabs/CampaignMode/StageMap", "Prefabs/UI/StageStartPopup", "Prefabs/UI/RewardSlot_V2" })
				Resources.Folder.Remove(prefab);
		}

		private static void Step(Connected net, Func<bool> done)
		{
			Tests.DuelScene.DuelStartTest.Frames(net, done);
		}

		private static Connected Connect(UserState user, out ServerDataModule data, out Listener seen)
		{
			var mainUI = EngineLoop.Start("TutorialTest", "MainUI");
			// DB's two init calls read their tables from the test's base directory, and the stage
			// table below is read only after both have run.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			// Every campaign stage id, in ascending numeric order and as strings, is given to the
			// user as a "story" stage.
			user.AddStages("story", DB.CampaignStageDataManager.stageDataTable.Keys.OrderBy(id => id).Select(id => id.ToString()).ToList());
			data = new ServerDataModule();
			seen = new Listener();
			// seen is registered as one of the modules, so its handlers record the switches the
			// other modules dispatch.
			var net = new Connected(user, data, new LoginModule(), new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(),
				new MailModule(), new RewardModule(), new DuelSceneEndModule(), new StoryModule(), new StoryHistoryModule(), new ClientMV.UI.Modal.ModalModule(),
				new MVSceneLoadModule(), new MVStateModule(), seen);
			// the MainUI scene's UITutorial object and TutorialModule, which the start registers after MainUI
			StartFlowTest.AddSceneObjects(mainUI, LoadSceneMode.Single);
			// DontDestroyOnLoad keeps UITutorial when later scenes load in Single mode, which
			// would otherwise unload it with MainUI.
			UnityEngine.Object.DontDestroyOnLoad(GameObject.Find("UITutorial"));
			GameSystem.RegisterModule(new TutorialModule());
			Tests.Screens.CampaignDuelTest.BuildPrefabs();
			var server = data;
			// Connect returns only once the server data module holds the user, so a test can read
			// data.User at once.
			net.PumpUntil(() => server.User != null);
			return net;
		}

		// The duel the stage's start asked for, opened by the duel scene: the stage's start popup confirmed, then the player's
		// moves to the win (or, conceding, the player gives up); the end presentation sends the result.
		internal static void Play(Connected net, bool concede = false)
		{
			ClientMV.UI.StageStartPopup popup = null;
			DuelModule module = null;
			// The popup's button is pressed only when both the DuelModule and the start popup
			// exist. The assignments inside the condition keep both for use after the wait.
			Step(net, () => (module = GameSystem.FindModule<DuelModule>()) != null && (popup = UnityEngine.Object.FindObjectOfType<ClientMV.UI.StageStartPopup>()) != null);
			popup.transform.Find("ConfirmButton").GetComponent<Button>().onClick.Invoke();
			// Nothing is played or conceded until the duel has started, that is, until its turn is
			// past 0.
			Step(net, () => module.Duel.Turn > 0);
			if (concede)
				module.GiveUpDuel();
			else
				PlayToWin(net, module);
		}

		// The player's moves as the duel scene's input sends them (AddActionMessage, the End Turn button), until the duel
		// ends: on each of the player's main phases the character cards of the hand that the resources pay for, each
		// recruited to a slot the duel offers, one that fills a line first (as a card dropped on a slot), then the End Turn
		// button. The filled lines attack the opponent's leader in the rules' line attack phase; the opponent's AI plays its
		// own turns. A tutorial stage is won in a few turns: past turn 12 the player stops.
		private static void PlayToWin(Connected net, DuelModule module)
		{
			var duel = module.Duel;
			var endTurn = GameSystem.FindModule<DuelSceneMainModule>().EndTurnButton;
			// The loop stops past turn 12 even if the duel has not ended.
			while (duel.Turn <= 12)
			{
				// The duel can end during the opponent's turn, so its end is checked along with
				// the player's own main phase with End Turn enabled.
				Step(net, () => duel.IsDuelEnd || endTurn.Interactable && duel.Phase == Phase.MainPhase && duel.TurnSide == duel.MyPlayerNo);
				if (duel.IsDuelEnd)
					return;
				// Each placeable character and slot pair is ranked by the lines it fills: a slot
				// with 2 matching lines comes before one with 0, and a slot missing from the
				// recommendation counts as 0. This gives null when no character in the hand can be
				// placed, and then the turn ends.
				var recruit = duel.UserPlayer.GetHand().GetCardList().Where(card => DuelCalculator.IsCharacterCard(duel, card.CardId))
					.SelectMany(card => module.GetValidatedSlotList(duel.MyPlayerNo, card.CardId).Select(slot => new DuelActionRecruitCharacter(duel.MyPlayerNo, card.CardId, slot.SlotEnum)))
					.OrderByDescending(action => module.GetRecommendRecruitMatchingSlots(duel.MyPlayerNo, action.cardId).TryGetValue(action.slotEnum, out var lines) ? lines : 0)
					.FirstOrDefault();
				if (recruit != null)
					new DuelSceneMainModule.AddActionMessage { Action = recruit }.Dispatch();
				else
				{
					endTurn.Button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
					// The wait for End Turn to turn off keeps the next pass from seeing the same
					// main phase and clicking again.
					Step(net, () => duel.IsDuelEnd || !endTurn.Interactable);
				}
			}
		}

		// A scene's ModuleSetup, registering its module by name.
		private static void AddModuleSetup(string module)
		{
			var setup = new GameObject(module);
			// The object is inactive while ModuleName is set, so ModuleSetup's Awake runs only on
			// activation, with the name already set.
			setup.SetActive(false);
			setup.AddComponent<ModuleSetup>().ModuleName = module;
			setup.SetActive(true);
		}

		// Scenes are not written: the MainUI scene gets the ModuleSetups of the card, deck and story modules (the duel's start
		// reads them); a comics scene its book of two pages that turn by themselves (UseTouchToNext off), the transition's
		// objects and the ModuleSetups of its modules; the duel scene CampaignDuelTest's objects; the registration scene the
		// popup's parts and its module's ModuleSetup; the world map WorldmapTest's objects and its module's ModuleSetup.
		private static void AddScenes(Scene scene, LoadSceneMode mode)
		{
			// Every scene gets the start flow's and the duel scene's objects. The name checks
			// below add each scene's own parts.
			StartFlowTest.AddSceneObjects(scene, mode);
			Tests.Screens.CampaignDuelTest.BuildDuelScene(scene, mode);
			if (scene.name == "MainUI")
			{
				foreach (var module in new[] { "ClientMV.CardModule", "ClientMV.DeckModule", "ClientMV.StoryModule" })
					AddModuleSetup(module);
			}
			else if (scene.name == "RegistrationScene")
			{
				new GameObject("Background", typeof(Image)).transform.SetParent(new GameObject("Canvas").transform);
				var popup = new GameObject("RegistrationPopup", typeof(RectTransform));
				popup.transform.SetParent(new GameObject("Front UI Layer").transform);
				foreach (var child in new[] { new GameObject("NameInputField", typeof(InputField)), new GameObject("Error Text", typeof(Text)), new GameObject("AutoButton", typeof(Button)),
					new GameObject("Avatar", typeof(StateSelector_V3)), new GameObject("ToggleGroup") })
					child.transform.SetParent(popup.transform);
				AddModuleSetup("RegistrationSceneModule");
			}
			else if (scene.name == "WorldmapScene")
			{
				Tests.Screens.WorldmapTest.BuildScene();
				AddModuleSetup("WorldmapMainModule");
			}
			else if (scene.name.StartsWith("StoryCH1Comics_"))
			{
				var book = new GameObject("ComicsBook", typeof(RectTransform));
				((RectTransform)book.transform).sizeDelta = new Vector2(1080, 1920);
				book.transform.SetParent(new GameObject("ComicsCanvas", typeof(RectTransform)).transform);
				book.transform.parent.SetParent(new GameObject("Root").transform); // the scene's root: the transition's scene objects are found below it
				var transition = new GameObject("Transition", typeof(RectTransform));
				transition.transform.SetParent(book.transform);
				new GameObject("CaptureCamera", typeof(Camera)).transform.SetParent(transition.transform);
				new GameObject("PrevRT", typeof(RawImage)).transform.SetParent(transition.transform);
				new GameObject("NextRT", typeof(RawImage)).transform.SetParent(transition.transform);
				foreach (var name in new[] { "Page1", "Page2" })
				{
					var page = new GameObject(name, typeof(RectTransform)).AddComponent<ComicsPage>();
					page.transform.SetParent(book.transform);
					// useTouchToNext is private, so it is set by reflection. With it off the pages
					// turn without input, and the test gives none.
					typeof(ComicsPage).GetField("useTouchToNext", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(page, false);
				}
				AddModuleSetup("ComicsTransitionModule");
				AddModuleSetup("ComicsMainModule");
			}
		}

		// A new user's start (no account on the server: NO_SUCH_USER, JoinBattleLineModule) switches to the intro comics:
		// MVStateModule loads the comics scene by its name, its ComicsMainModule plays the pages through and, at the last,
		// runs the comics' NextAction, which starts the tutorial's stage 100000 (its duel opened, at its start popup).
		[Fact]
		public void ANewUsersStartGoesThroughTheComicsToTheFirstStage()
		{
			var user = new UserState(7, new World());
			using (var server = new Server(0))
			{
				new Router(server, user);
				// The server list offers the local game server under Android with Open true; the
				// Ios list is empty.
				string serverList = "{\"Android\":[{\"GameServer\":\"" + server.Endpoint + "\",\"Open\":true,\"ServerName\":\"Local\"}],\"Ios\":[]}";
				using (var http = new LocalHttpServer(serverList))
				{
					// Modules left from earlier tests are cleared before the boot registers its
					// own.
					GameSystem.Cleanup();
					Host.Program.Boot(null);
					var scenes = new System.Collections.Generic.List<string>();
					Action<Scene, LoadSceneMode> onLoaded = (scene, mode) => scenes.Add(scene.name);
					// Scene names are recorded from here on, so the comics scene the boot loads is
					// seen.
					SceneManager.sceneLoaded += onLoaded;
					GameSystem.Config.Set("ServerListAddress", http.Url);
					GameSystem.Config.Set("UseWaitingLine", "false");
					Tests.Screens.CampaignDuelTest.BuildPrefabs();
					MVStateModule state = GameSystem.FindModule<MVStateModule>();
					// This waits at most 3000 frames with a 5 ms sleep each, about 15 s plus frame
					// time, for the stage's start popup. The asserts run whether or not it came.
					for (int i = 0; i < 3000 && UnityEngine.Object.FindObjectOfType<ClientMV.UI.StageStartPopup>() == null; ++i)
					{
						EngineLoop.Step();
						Thread.Sleep(5);
					}
					SceneManager.sceneLoaded -= onLoaded;
					// This is read before Quit. It is null when no DuelModule was registered, and
					// then the stage assert fails.
					var duel = GameSystem.FindModule<DuelModule>()?.Duel;
					EngineLoop.Quit();

					Assert.Contains("StoryCH1Comics_P1", scenes);
					Assert.Equal("StoryCH1Comics_P1", state.ComicsToShow.SceneName);
					Assert.Equal(100000, duel?.StageID);
				}
			}
		}

		internal static LoginModule.LoginRequest Login(Connected net)
		{
			LoginModule.LoginRequest login = null;
			// The request is sent from a coroutine run by Chore, and login is set only after the
			// reply arrives.
			IEnumerator Send()
			{
				var req = new LoginModule.LoginRequest();
				yield return WaitFor.Reply(req);
				login = req;
			}
			Chore.Execute(Send);
			// Each pump round also ends a GameSystem frame while it waits for the reply.
			net.PumpUntil(() => { GameSystem.EndFrame(); return login != null; });
			return login;
		}

		// A user the server has no account for (the start's NO_SUCH_USER) gets JoinBattleLineModule: the intro comics, the
		// first tutorial stage's duel won, the second comics, the registration screen; the account created with the
		// initial deck (InitialDeckData's SampleDeck1, as the server gives it), RegistrationSceneModule's TutorialProceed
		// moves the tutorial on to the world map auto-starting stage 100001, whose win clears it (TutorialClear, with the
		// current deck's leader) and auto-starts 100002.
		[Fact]
		public void TutorialProceedAfterRegistrationGoesToTheWorldmapsNextStage()
		{
			var user = new UserState(7, new World());
			using (var net = Connect(user, out ServerDataModule data, out Listener seen))
			{
				var initial = DB.InitialDeckDataRepository.Get("SampleDeck1");
				// The user is given the DB's SampleDeck1, so the leader after registration can be
				// checked.
				user.SetInitialDeck(initial.Name, initial.LeaderCard, initial.Cards.ToList());
				GameSystem.RegisterModule(new JoinBattleLineModule());
				Play(net);
				// The first stage's win leads through the second comics to registration, with no
				// result screen.
				Step(net, () => seen.Switched == MVStateModule.State.Registration);
				Assert.Equal("StoryCH1Comics_P2", seen.Comics.SceneName);
				Assert.Null(seen.Result);

				GameObject.Find("NameInputField").GetComponent<InputField>().text = "Newbie";
				// The submit is a UI click dispatched to the object named "SubmitButton".
				GameSystem.Dispatch(new MVUIInputModule.MVUIClick(), "SubmitButton");
				Step(net, () => seen.Worldmap != null);

				Assert.Equal("Newbie", data.User.Account.TryRead().userName);
				Assert.Equal(100000, seen.Worldmap.InitialStageID);
				Assert.Equal(100001, seen.Worldmap.AutoStartStageID);
				Assert.True(JoinBattleLineModule.IsTutorial);
				Assert.Equal("PlayerMale01", DeckModule.GetInstance().CurrentDeckInfo.LeaderCard);

				// This is cleared so the wait below sees only the switch that follows stage
				// 100001's win.
				seen.Worldmap = null;
				Play(net);
				Step(net, () => seen.Worldmap != null);
				Assert.Equal(100002, seen.Worldmap.AutoStartStageID);
			}
		}

		// A user past the first tutorial stage (maxFinished 100001) resumes at its clear: TutorialClear records it and the
		// world map auto-starts the last stage; that stage's duel is started (by the world map) and finished on the server, the tutorial
		// module leaves, the result screen comes, and a new login reports the tutorial's end.
		[Fact]
		public void FinishingTheLastTutorialStageEndsTheTutorial()
		{
			var user = new UserState(7, "tester", 3);
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// The story record names 100001 in each of its stage fields, with now for both times.
			user.Document.Add(UserState.StageTypeId, "story", null, "100001", "100001", now, now, "100001");
			user.AddDeck("Deck", "PlayerFemale01", new System.Collections.Generic.List<string>());
			using (var net = Connect(user, out ServerDataModule data, out Listener seen))
			{
				// Until the last stage is finished, the login must not report the tutorial's end.
				Assert.False(Login(net).IsTutorialEnd);
				// This returns true while the tutorial is under way, and false once it has ended.
				Assert.True(JoinBattleLineModule.TryUpdateTutorialProgressFromUserData());
				GameSystem.RegisterModule(new JoinBattleLineModule());
				Step(net, () => seen.Worldmap != null);
				Assert.Equal(100002, seen.Worldmap.AutoStartStageID);
				Assert.True(JoinBattleLineModule.IsLastTutorialStage);

				Play(net);
				Step(net, () => seen.Result != null);

				// The tutorial module has removed itself by the time the result screen comes.
				Assert.Null(GameSystem.FindModule<JoinBattleLineModule>());
				Assert.True(Login(net).IsTutorialEnd);
				Assert.False(JoinBattleLineModule.TryUpdateTutorialProgressFromUserData());
			}
		}

		// A tutorial stage before the last one lost (the world map's auto-start, conceded, the user resuming at stage 100001): StoryModule's Cancel
		// asks nothing of the server and the tutorial sends the user back to the world map, with no result screen and no
		// auto-start, still in the tutorial.
		[Fact]
		public void ALostTutorialStageGoesBackToTheWorldmap()
		{
			using (var net = Connect(new UserState(7, "tester", 3), out _, out Listener seen))
			{
				Login(net);
				Assert.True(JoinBattleLineModule.TryUpdateTutorialProgressFromUserData());
				GameSystem.RegisterModule(new JoinBattleLineModule());
				Step(net, () => seen.Duel != null);
				// This is cleared only after the duel has started, so the wait below sees the
				// switch back after the concession.
				seen.Worldmap = null;
				Play(net, true);
				Step(net, () => seen.Worldmap != null);

				// After a loss nothing auto-starts, so the lost stage is not restarted on its own.
				Assert.Null(seen.Worldmap.AutoStartStageID);
				Assert.Null(seen.Result);
				Assert.True(JoinBattleLineModule.IsTutorial);
			}
		}
	}
}
