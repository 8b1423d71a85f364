using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ClientMV;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Roguelike;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Framework;
using Tests.Screens;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Boot
{
	// The TOY sign-in at the start (the host runs as Android), the login reset by a restart, the
	// roguelike card reward's cards in Data/CardData, the localization patch's keys that a job reads as data.
	[Collection("Engine")]
	public class StartJoinsTest
	{
		/// <summary>
		/// At most 3000 steps, at least 15 s of sleep; a timeout does not fail, callers assert
		/// afterwards.
		/// </summary>
		internal static void StepUntil(Func<bool> done)
		{
			for (int i = 0; i < 3000 && !done(); ++i)
			{
				EngineLoop.Step();
				Thread.Sleep(5);
			}
		}

		// Boots the host against the game-server stand-in holding the user, a user past the tutorial, to the main menu;
		// the build's settings hold after a restart (as StartSweepTest's).
		internal static void BootToMainMenu(Server server, UserState user, Action<Server> then)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// The same story stage row as the other start tests, marking the user past the
			// tutorial's stages.
			user.Document.Add(UserState.StageTypeId, "story", null, "100002", "100002", now, now, "100002");
			new Router(server, user);
			string serverList = "{\"Android\":[{\"GameServer\":\"" + server.Endpoint + "\",\"Open\":true,\"ServerName\":\"Local\"}],\"Ios\":[]}";
			using (var http = new LocalHttpServer(serverList))
			{
				// The settings go into the build config passed to Boot rather than
				// GameSystem.Config.Set, so they still hold after RestartManager.Restart.
				var config = Host.Program.BuildConfig();
				config.KeyValues.Add(new ConfigAsset.KeyValue("ServerListAddress", http.Url));
				config.KeyValues.Add(new ConfigAsset.KeyValue("UseWaitingLine", "false"));
				GameSystem.Cleanup();
				Host.Program.Boot(null, config);
				SceneManager.sceneLoaded += StartFlowTest.AddSceneObjects;
				try
				{
					StepUntil(() => GameSystem.FindModule<MVStateModule>().CurrentState == MVStateModule.State.MainMenu);
					// Asserted here because StepUntil returns quietly on timeout.
					Assert.Equal(MVStateModule.State.MainMenu, GameSystem.FindModule<MVStateModule>().CurrentState);
					then(server);
				}
				finally
				{
					SceneManager.sceneLoaded -= StartFlowTest.AddSceneObjects;
					// Removed so a later Boot in the collection does not read this test's server
					// list.
					Resources.Folder.Remove(Config.BUILD_CONFIG_RESOURCE_PATH);
					EngineLoop.Quit();
				}
			}
		}

		// The host runs as Android, so the start signs in through the TOY stand-in (StartSceneModule.ToyLogin); a coupon
		// (InputCouponPopup's OK, ToyModule) then goes out with the sign-in's token and gives its gold. It threw on a null toyToken.
		[Fact]
		public void TheStartSignsInThroughToySoACouponGivesItsGold()
		{
			var user = new UserState(7, "tester", 3);
			// The coupon gives 500 free gold.
			user.AddCoupon("TEN-COUPON-1", new List<string[]> { new[] { "money", "Gold", "500" } });
			using (var server = new Server(0))
				BootToMainMenu(server, user, _ =>
				{
					Assert.True(GameSystem.FindModule<ToyModule>().IsLogined);
					var data = GameSystem.FindModule<ServerDataModule>();
					new ClientMV.UI.Modal.InputCouponPopup.InputCoupon { Coupon = "TEN-COUPON-1" }.Dispatch();
					// The Gold entry is null until the coupon's reward arrives.
					StepUntil(() => data.User.Money.ReadByKey(MoneyType.Gold) != null);
					Assert.Equal(500, data.User.Money.ReadByKey(MoneyType.Gold).free);
				});
		}

		// After a restart (RestartManager.Restart, the test menu's or an account change's) a user with no account yet
		// registers: the registration screen no longer finds the earlier user's login (LoginModule.IsLoggedIn).
		[Fact]
		public void ANewUserRegistersAfterARestart()
		{
			using (var server = new Server(0))
				BootToMainMenu(server, new UserState(7, "tester", 3), s =>
				{
					// Routed on the same server before the restart, so the restarted login finds
					// user 8 with no account.
					var newUser = new UserState(8, new World());
					new Router(s, newUser);
					RestartManager.Restart();
					// JoinBattleLineModule being registered shows the new user reached the
					// tutorial start.
					StepUntil(() => GameSystem.FindModule<JoinBattleLineModule>() != null);

					string loggedIn = null;
					// Keeps the last log message holding this text; null means none was logged.
					Application.LogCallback onLog = (text, trace, type) => loggedIn = text.Contains("이미 로그인") ? text : loggedIn;
					Application.logMessageReceived += onLog;
					RegistrationTest.AddSceneObjects("Newbie");
					GameSystem.Dispatch(new MVUIInputModule.MVUIClick(), "SubmitButton");
					// Only messages logged between subscribing and removing the handler are seen.
					Application.logMessageReceived -= onLog;
					StepUntil(() => GameSystem.FindModule<ServerDataModule>().User.Account.TryRead() != null);
					Assert.Null(loggedIn);
					Assert.Equal("Newbie", GameSystem.FindModule<ServerDataModule>().User.Account.TryRead().userName);
				});
		}

		// The roguelike's card reward (ReviseDeckPopup) offers cards of its pool; each is a card of Data/CardData
		// (NightNurseLindaJaneCarter and others were not, and showed as the Dummy).
		[Fact]
		public void TheRoguelikeCardRewardOffersOnlyCardsOfTheCardData()
		{
			GameSystem.Cleanup();
			GameSystem.Initialize();
			try
			{
				BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
				DB.PreAssetBundleInit();
				DB.PostAssetBundleInit();
				Assert.True(GameSystem.DynamicRegisterModule("RoguelikeModule"));
				new MVStateModule.SwitchToRoguelike().Dispatch();
				var run = GameSystem.FindModule<RoguelikeModule>();
				// A fixed seed makes the 40 draws repeat the same sample of the pool.
				UnityEngine.Random.InitState(1);
				var offered = Enumerable.Range(0, 40).SelectMany(_ => run.GetRevisableCardNames()).Distinct().ToList();
				Assert.All(offered, name => Assert.True(CardName.HasValue(name), name));
				// The named card must be among those offered, so the check above covers it.
				Assert.Contains("NightNurseLindaJaneCarter", offered);
			}
			finally
			{
				// Unregisters in finally so a failed assert leaves no roguelike modules for the
				// next test.
				GameSystem.UnregisterAllModules();
				GameSystem.Cleanup();
			}
		}

		// The deck editor's new deck (DeckSelectDropdownPopup.CreateNewDeck) is named by the patch's DefaultDeckName
		// after the user; it was saved nameless.
		[Fact]
		public void ANewDeckIsNamedAfterTheUser()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			// English so the expected name reads "tester's Deck".
			DB.LocalizationDataRepository.TargetLanguage = Language.English;
			var user = new UserState(7, "tester", 3);
			user.AddCard("Dummy", 1);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", DeckEditorTest.Valid);
			using (var net = DeckEditorTest.Login(user, new DeckEditorTest.Listener()))
			{
				Assert.True(GameSystem.DynamicRegisterModule("DeckEditorSceneModule"));
				new ClientMV.UI.DeckSelectDropdownPopup.CreateNewDeck().Dispatch();
				var decks = DeckModule.GetInstance();
				// Two decks: the existing "Deck 1" at index 0 and the new one at index 1.
				net.PumpUntil(() => decks.GetDeckCount() == 2);
				Assert.Equal("tester's Deck", decks.GetDeckInfoList()[1].DeckName);
			}
		}
	}
}
