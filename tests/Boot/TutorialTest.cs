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
	// Issue 12, the tutorial: JoinBattleLineModule leads a new user through the tutorial stages 100000-100002 (comics,
	// registration, world map auto-starts); StoryModule reports only the last stage to the server (TutorialClear records
	// 100001 by a start and finish of its own); once 100002 is finished LoginModule's login reports IsTutorialEnd and the
	// start goes to the main menu (TryUpdateTutorialProgressFromUserData false).
	[Collection("Engine")]
	public class TutorialTest
	{
		// The states the tutorial switches to (MVStateModule, which would load the scenes, is not registered); cutscenes
		// play to their end.
		private class Listener : Module
		{
			public MVStateModule.SwitchToCampaignComics Comics;
			public MVStateModule.SwitchToDuel Duel;
			public MVStateModule.SwitchToState State;
			public MVStateModule.SwitchToWorldmap Worldmap;
			public MVStateModule.SwitchToDuelResult Result;

			[Handler] private void On(MVStateModule.SwitchToCampaignComics msg) { Comics = msg; }
			[Handler] private void On(MVStateModule.SwitchToDuel msg) { Duel = msg; }
			[Handler] private void On(MVStateModule.SwitchToState msg) { State = msg; }
			[Handler] private void On(MVStateModule.SwitchToWorldmap msg) { Worldmap = msg; }
			[Handler] private void On(MVStateModule.SwitchToDuelResult msg) { Result = msg; }
			[Handler] private void On(PlayCutsceneMessage msg) { msg.OnComplete?.Invoke(); }
		}

		private static Connected Connect(UserState user, out ServerDataModule data, out Listener seen)
		{
			EngineLoop.Start("TutorialTest", "RegistrationScene");
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			user.AddStages("story", DB.CampaignStageDataManager.stageDataTable.Keys.OrderBy(id => id).Select(id => id.ToString()).ToList());
			data = new ServerDataModule();
			seen = new Listener();
			var net = new Connected(user, data, new LoginModule(), new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(),
				new MailModule(), new RewardModule(), new DuelSceneEndModule(), new StoryModule(), new StoryHistoryModule(), seen);
			var server = data;
			net.PumpUntil(() => server.User != null);
			return net;
		}

		// The duel the stage's start asked for, on the duel scene's modules as StageFinishTest plays it: the opponent (or,
		// conceding, the player) gives up and the end presentation's result is sent (the duel module's Finish or Cancel,
		// then the DuelEndMessage).
		private static void Play(Connected net, Listener seen, bool concede = false)
		{
			net.PumpUntil(() => seen.Duel != null);
			GameSystem.Config.Set("FeatureMatrix", "Release");
			GameSystem.Config.SetBool("UseBattleConfig", true);
			var module = DuelFactory.CreateDuelModules(DuelType.CampaignStage).OfType<DuelModule>().Single();
			GameSystem.RegisterModule(module);
			module.CreateDuel(seen.Duel.DuelParameter);
			var main = new DuelSceneMainModule();
			GameSystem.RegisterModule(main);
			main.StartDuel(module.Duel.MyPlayerNo, seen.Duel.DuelSceneParameter);
			module.AddDuelAction(new DuelActionGiveUpDuel(concede ? module.Duel.MyPlayerNo : module.Duel.MyPlayerNo.GetOppositePlayerNo()));
			new ShowDuelResultMessage { Result = concede ? PVPResult.Concede : PVPResult.Win }.Dispatch();
		}

		// A scene's ModuleSetup, registering its module by name.
		private static void AddModuleSetup(string module)
		{
			var setup = new GameObject(module);
			setup.SetActive(false);
			setup.AddComponent<ModuleSetup>().ModuleName = module;
			setup.SetActive(true);
		}

		// Scenes are not written: the MainUI scene gets the ModuleSetups of the card, deck and story modules (the duel's start
		// reads them); the intro comics scene (as JoinBattleLineModule names it) its book of two pages that turn by themselves
		// (UseTouchToNext off), the transition's objects, and the ModuleSetups of its modules.
		private static void AddScenes(Scene scene, LoadSceneMode mode)
		{
			StartFlowTest.AddSceneObjects(scene, mode);
			if (scene.name == "MainUI")
			{
				foreach (var module in new[] { "ClientMV.CardModule", "ClientMV.DeckModule", "ClientMV.StoryModule" })
					AddModuleSetup(module);
			}
			if (scene.name != "StoryCH1Comics_P1")
				return;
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
				typeof(ComicsPage).GetField("useTouchToNext", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(page, false);
			}
			AddModuleSetup("ComicsTransitionModule");
			AddModuleSetup("ComicsMainModule");
		}

		// A new user's start (no account on the server: NO_SUCH_USER, JoinBattleLineModule) switches to the intro comics:
		// MVStateModule loads the comics scene by its name, its ComicsMainModule plays the pages through and, at the last,
		// runs the comics' NextAction, which starts the tutorial's stage 100000 (its duel switched to).
		[Fact]
		public void ANewUsersStartGoesThroughTheComicsToTheFirstStage()
		{
			var user = new UserState(7, new World());
			using (var server = new Server(0))
			{
				new Router(server, user);
				string serverList = "{\"Android\":[{\"GameServer\":\"" + server.Endpoint + "\",\"Open\":true,\"ServerName\":\"Local\"}],\"Ios\":[]}";
				using (var http = new LocalHttpServer(serverList))
				{
					GameSystem.Cleanup();
					Host.Program.Boot(null);
					var scenes = new System.Collections.Generic.List<string>();
					Action<Scene, LoadSceneMode> onLoaded = (scene, mode) => scenes.Add(scene.name);
					SceneManager.sceneLoaded += AddScenes;
					SceneManager.sceneLoaded += onLoaded;
					GameSystem.Config.Set("ServerListAddress", http.Url);
					GameSystem.Config.Set("UseWaitingLine", "false");
					MVStateModule state = GameSystem.FindModule<MVStateModule>();
					for (int i = 0; i < 3000 && state.DuelToStart == null; ++i)
					{
						EngineLoop.Step();
						Thread.Sleep(5);
					}
					SceneManager.sceneLoaded -= AddScenes;
					SceneManager.sceneLoaded -= onLoaded;
					EngineLoop.Quit();

					Assert.Contains("StoryCH1Comics_P1", scenes);
					Assert.Equal("StoryCH1Comics_P1", state.ComicsToShow.SceneName);
					Assert.Equal(100000, state.DuelToStart?.DuelParameter.stageID);
				}
			}
		}

		internal static LoginModule.LoginRequest Login(Connected net)
		{
			LoginModule.LoginRequest login = null;
			IEnumerator Send()
			{
				var req = new LoginModule.LoginRequest();
				yield return WaitFor.Reply(req);
				login = req;
			}
			Chore.Execute(Send);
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
				user.SetInitialDeck(initial.Name, initial.LeaderCard, initial.Cards.ToList());
				GameSystem.RegisterModule(new JoinBattleLineModule());
				seen.Comics.NextAction();
				Play(net, seen);
				Assert.Equal("StoryCH1Comics_P2", seen.Comics.SceneName);
				Assert.Null(seen.Result);
				seen.Comics.NextAction();
				Assert.Equal(MVStateModule.State.Registration, seen.State.State);

				new GameObject("Background", typeof(Image)).transform.SetParent(new GameObject("Canvas").transform);
				var popup = new GameObject("RegistrationPopup", typeof(RectTransform));
				popup.transform.SetParent(new GameObject("Front UI Layer").transform);
				var input = new GameObject("NameInputField", typeof(InputField));
				foreach (var child in new[] { input, new GameObject("Error Text", typeof(Text)), new GameObject("AutoButton", typeof(Button)),
					new GameObject("Avatar", typeof(StateSelector_V3)), new GameObject("ToggleGroup") })
					child.transform.SetParent(popup.transform);
				GameSystem.RegisterModule(new RegistrationSceneModule());
				input.GetComponent<InputField>().text = "Newbie";
				GameSystem.Dispatch(new MVUIInputModule.MVUIClick(), "SubmitButton");
				net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return seen.Worldmap != null; });

				Assert.Equal("Newbie", data.User.Account.TryRead().userName);
				Assert.Equal(100000, seen.Worldmap.InitialStageID);
				Assert.Equal(100001, seen.Worldmap.AutoStartStageID);
				Assert.True(JoinBattleLineModule.IsTutorial);
				Assert.Equal("PlayerMale01", DeckModule.GetInstance().CurrentDeckInfo.LeaderCard);

				GameSystem.UnregisterModule(GameSystem.FindModule<DuelSceneMainModule>()); // the first stage's duel scene leaves
				GameSystem.UnregisterModule(GameSystem.FindModule<DuelModule>());
				seen.Worldmap = null;
				seen.Duel = null;
				DuelFactory.CreateDuel(DB.CampaignStageDataManager.GetStageDataByID(100001));
				Play(net, seen);
				net.PumpUntil(() => seen.Worldmap != null);
				Assert.Equal(100002, seen.Worldmap.AutoStartStageID);
			}
		}

		// A user past the first tutorial stage (maxFinished 100001) resumes at its clear: TutorialClear records it and the
		// world map auto-starts the last stage; that stage's duel is started and finished on the server, the tutorial
		// module leaves, the result screen comes, and a new login reports the tutorial's end.
		[Fact]
		public void FinishingTheLastTutorialStageEndsTheTutorial()
		{
			var user = new UserState(7, "tester", 3);
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			user.Document.Add(UserState.StageTypeId, "story", null, "100001", "100001", now, now, "100001");
			user.AddDeck("Deck", "PlayerFemale01", new System.Collections.Generic.List<string>());
			using (var net = Connect(user, out ServerDataModule data, out Listener seen))
			{
				Assert.False(Login(net).IsTutorialEnd);
				Assert.True(JoinBattleLineModule.TryUpdateTutorialProgressFromUserData());
				GameSystem.RegisterModule(new JoinBattleLineModule());
				net.PumpUntil(() => seen.Worldmap != null);
				Assert.Equal(100002, seen.Worldmap.AutoStartStageID);
				Assert.True(JoinBattleLineModule.IsLastTutorialStage);

				DuelFactory.CreateDuel(DB.CampaignStageDataManager.GetStageDataByID(100002));
				Play(net, seen);
				net.PumpUntil(() => seen.Result != null);

				Assert.Null(GameSystem.FindModule<JoinBattleLineModule>());
				Assert.True(Login(net).IsTutorialEnd);
				Assert.False(JoinBattleLineModule.TryUpdateTutorialProgressFromUserData());
			}
		}

		// A tutorial stage before the last one lost (conceded, the user resuming at stage 100001): StoryModule's Cancel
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
				DuelFactory.CreateDuel(DB.CampaignStageDataManager.GetStageDataByID(seen.Worldmap.AutoStartStageID.Value));
				seen.Worldmap = null;
				Play(net, seen, true);
				net.PumpUntil(() => seen.Worldmap != null);

				Assert.Null(seen.Worldmap.AutoStartStageID);
				Assert.Null(seen.Result);
				Assert.True(JoinBattleLineModule.IsTutorial);
			}
		}
	}
}
