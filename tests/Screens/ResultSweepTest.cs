using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Protocol;
using ClientMV.UI.DuelResult;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Data;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using GameServer;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json.Linq;
using SELRINOR.Network;
using Tests.DuelScene;
using Tests.Network;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.Screens
{
	// Faults found by the sweep of the duel's end and the result screens: each test takes the job that failed.
	[Collection("Engine")]
	public class ResultSweepTest
	{
		/// <summary>
		/// Keeps the last duel switch, result switch and result UI message, for the tests to
		/// compare.
		/// </summary>
		private class Listener : Melvezo.Module
		{
			public MVStateModule.SwitchToDuel Got;
			public MVStateModule.SwitchToDuelResult Result;
			public DuelResultMessage.InitializeResultUI Shown;

			[Handler] private void On(MVStateModule.SwitchToDuel msg) { Got = msg; }
			[Handler] private void On(MVStateModule.SwitchToDuelResult msg) { Result = msg; }
			[Handler] private void On(DuelResultMessage.InitializeResultUI msg) { Shown = msg; }
		}

		// Starts the duel (start, as its screen does), the opponent (or, losing, the player) gives up through the duel module
		// (a duel the server plays, on the server) and the end presentation's result is sent (the duel scene's ExitDuel sends
		// the DuelEndMessage); the result scene
		// (DuelResultSceneModule, registered by name by its ModuleSetup) is opened on the result DuelSceneEndModule switched to.
		// No TestingModule: a release run has none (the test menu's), and the reward presentation's profile read its gold from it.
		private static Listener End(UserState user, DuelType type, Action start, PVPResult result, params IModule[] modules)
		{
			var server = new ServerDataModule();
			var listener = new Listener();
			// Started before the try, so the finally always quits a loop that was started; a
			// failing assertion must not leave it running for the next test in the collection.
			EngineLoop.Start("ResultSweepTest", "MainUI");
			try
			{
				// Scene loading and the connection are disposed before the loop quits.
				using (new DuelStartTest.SceneOnLoad())
				using (var net = new Connected(user, modules.Concat(new IModule[] { server, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(),
					new MailModule(), new RewardModule(), new DuelSceneEndModule(), new MVSceneLoadModule(), new MVStateModule(), listener }).ToArray()))
				{
					// The user document must have arrived before a duel can be started from it.
					net.PumpUntil(() => server.User != null);
					start();
					var module = DuelStartTest.Opened(net);
					DuelStartTest.Frames(net, () => module.Duel.HasFlag(DuelFlag.DuelStarted)); // (on the server, once its start has come back)
					// A win has the opponent give up; a loss has the player give up.
					module.AddDuelAction(new DuelActionGiveUpDuel(result == PVPResult.Win ? module.Duel.MyPlayerNo.GetOppositePlayerNo() : module.Duel.MyPlayerNo));
					// The end presentation is done once DuelSceneEndModule has switched to the
					// result.
					DuelStartTest.Frames(net, () => listener.Result != null);
					// the result scene's objects the reward presentation looks up
					new GameObject("Product");
					SceneObjects.Build("UserProfile", typeof(ClientMV.UI.UserProfile), new GameObject("MainUILayoutCanvas"));
					// Registration by name returns whether the module was found; false fails the
					// test here rather than at a later null.
					Assert.True(GameSystem.DynamicRegisterModule("PlayRewardModule"));
					Assert.True(GameSystem.DynamicRegisterModule("DuelResultSceneModule"));
				}
			}
			finally
			{
				EngineLoop.Quit();
			}
			// Returned after the loop has quit; the listener keeps the messages it caught.
			return listener;
		}

		private static void LoadData()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// After a won event stage the result screen shows the player's leader as its character
		// (InitializeResultUI.CharacterPortraitName: the DuelEndMessage's MyLeaderName).
		[Fact]
		public void TheResultScreenShowsThePlayersLeader()
		{
			LoadData();
			var stage = DB.EventModeDataRepository.GetStageData(400001);
			var user = new UserState(7, "tester", 3);
			user.AddEventStage("400001", stage.MaxClearCount, 0);
			var got = End(user, DuelType.OriginalStory, () => DuelFactory.CreateDuel(stage, false), PVPResult.Win, new EventModeModule());
			// The portrait name must be the leader name the duel was started with.
			Assert.Equal(got.Got.DuelParameter.MyLeader.Name, got.Shown.CharacterPortraitName);
		}

		// A lost infinity wave ends the run (InfinityDuelModule.GameOver: Infinity.Finish); the result screen shows the
		// infinity result (the wave reached) with the run's reward receipt.
		[Fact]
		public void ALostInfinityWaveEndsTheRunAndShowsTheInfinityResult()
		{
			LoadData();
			var stage = DB.InfinityModeDataRepository.GetFirstStageData(InfinityModeDataRepository.NORMAL_CHAPTER);
			// Ten copies of one card make the player's deck; the user is given the card and the
			// same deck so the server's copy matches.
			var myDeck = new DeckInfo("Deck 1", "PlayerMale01", Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 10).ToList());
			var user = new UserState(7, "tester", 3);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", myDeck.Cards.Select(c => c.CardName).ToList());
			// Empty reward lists, so the run's receipt has nothing to pay out.
			user.SetStageRewards("infinity", new List<string[]>(), new List<string[]>());
			// the duel the server's rules set up for the stage, against its opponent deck
			var parameter = new DuelParameter(DuelType.Infinity, PlayerNo.Player1, new[] { new Leader("PlayerMale01", 1000, false), new Leader(stage.OpponentLeader, 1000, false) },
				new[] { 1000, 1000 }, new[] { 1000, 1000 }, new[] { 3, 1 }, new[] { myDeck, stage.OpponentDeck }, new[] { AIMode.Disable, AIMode.Default },
				new[] { new AIScore(), new AIScore() }, 0, new[] { 1, 1 }, 0, new List<int> { 60 }, false);
			// The stage id is set after construction, so the serialized duel carries it.
			parameter.stageID = stage.ID;
			var duel = new EvtaRel.Duel.Duel(parameter, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository,
				new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable), new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table), new BattleConfigData(), null);
			// The server's stage: its opponent record and the duel its rules set up, serialized.
			user.AddInfinityStage(stage.ID.ToString(), new JObject { ["userId"] = 0, ["userName"] = "Loki", ["userLevel"] = 1, ["deckInfo"] = JObject.FromObject(stage.OpponentDeck) }, duel.Serialize());
			var got = End(user, DuelType.Infinity, () => DuelFactory.CreateDuel(stage), PVPResult.Lose, new StoryModule(), new StoryHistoryModule());
			Assert.False(got.Result.IsWin);
			// The wave reached is the stage's own Number, since the run was lost at its first
			// stage.
			Assert.Equal(stage.Number, got.Shown.InfinityResultData.CurrentWave);
		}
	}
}
