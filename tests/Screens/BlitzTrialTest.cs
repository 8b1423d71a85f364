using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Protocol;
using ClientMV.UI.Operation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using GameServer;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json;
using SELRINOR.Network;
using Tests.DuelScene;
using Tests.Network;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;

namespace Tests.Screens
{
	// The blitz trial screen (BlitzTrialSceneModule, registered by name as its scene's ModuleSetup does) on the game-server
	// stand-in: its five stages (Data/BlitzTrialData) against the opponents of the day's BlitzTrialRow, each started
	// (Stage.Start "blitzTrial") as a blitz duel with the blitz deck, its win moving the trial on (Stage.Finish).
	[Collection("Engine")]
	public class BlitzTrialTest
	{
		private class Listener : Module
		{
			public List<OperationScrollData> Stages;
			public MVStateModule.SwitchToDuel Started;
			public MVStateModule.SwitchToDuelResult Result;

			[Handler]
			private void On(MVStateModule.SwitchToDuelResult msg)
			{
				Result = msg;
			}

			[Handler]
			private void On(OperationMessage.Initialize msg)
			{
				Stages = msg.OperationScrollDataList;
			}

			[Handler]
			private void On(MVStateModule.SwitchToDuel msg)
			{
				Started = msg;
			}
		}

		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts with a fresh listener
		/// and data module.
		/// </summary>
		private readonly Listener listener = new Listener();
		private readonly ServerDataModule data = new ServerDataModule();

		public BlitzTrialTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// the user's blitz deck and the server's five blitz trial opponents, rival1..rival5
		private Connected Connect(params IModule[] more)
		{
			var user = new UserState(7, "tester", 3);
			user.AddCard("SpiderManPeterParker", 4);
			user.AddCard("ThorJaneFoster", 2);
			user.WriteBlitzDeck(DeckModule.BLITZ_DECK_NAME, "PlayerFemale01", new List<string> { "ThorJaneFoster", "SpiderManPeterParker" });
			var lokiDeck = JsonConvert.SerializeObject(new DeckInfo("Loki", "LokiLaufeyson", new List<CardInfo> { new CardInfo("LokiLaufeyson", 2) }));
			// Five opponents rival1..rival5 at levels 1..5, all with the same Loki deck. Stage
			// 800001 is played against rival1.
			user.SetTrialOpponents(UserState.BlitzTrialTypeId, JsonConvert.SerializeObject(Enumerable.Range(1, 5).Select(n => new TrialOpponent("rival" + n, n, lokiDeck))));
			// Every blitz trial stage from the data table is known to the server.
			user.AddStages("blitzTrial", DB.BlitzTrialDataManager.BlitzTrialDataTable.Keys.Select(id => id.ToString()).ToList());
			var net = new Connected(user, new IModule[] { data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(),
				new StoryModule(), new StoryHistoryModule(), listener }.Concat(more).ToArray());
			net.PumpUntil(() => data.User != null);
			return net;
		}

		private void OpenScreen(Connected net)
		{
			// Clearing the list and re-registering make each opening wait for a fresh Initialize
			// rather than stop on the previous list. The test of a won stage relies on this.
			listener.Stages = null;
			GameSystem.DynamicUnregisterModule("BlitzTrialSceneModule");
			Assert.True(GameSystem.DynamicRegisterModule("BlitzTrialSceneModule"));
			net.PumpUntil(() => listener.Stages != null);
		}

		// The screen's stage start (OperationMessage.StartDuel -> DuelFactory.CreateDuel(BlitzTrialData)); false if the server refused it
		private bool Start(Connected net, int stageId)
		{
			bool refused = false;
			// A refused start shows only in this log line. Without it the pump would wait for a
			// duel that never comes.
			UnityEngine.Application.LogCallback onLog = (text, trace, type) => refused |= text.StartsWith("Story.StartAsync is Failed");
			UnityEngine.Application.logMessageReceived += onLog;
			new OperationMessage.StartDuel { ID = stageId }.Dispatch();
			net.PumpUntil(() => listener.Started != null || refused);
			// Unhooked so later tests do not feed this test's flag.
			UnityEngine.Application.logMessageReceived -= onLog;
			return listener.Started != null;
		}

		// The first opening resets the trial (Stage.ResetBlitzTrial): the five stages against the day's opponents, none cleared.
		[Fact]
		public void TheScreenShowsItsStagesAgainstTheDaysOpponents()
		{
			using (var net = Connect())
			{
				OpenScreen(net);
			}

			Assert.Equal(new[] { 800001, 800002, 800003, 800004, 800005 }, listener.Stages.Select(s => s.Id));
			Assert.Equal(new[] { "rival1", "rival2", "rival3", "rival4", "rival5" }, listener.Stages.Select(s => s.UserName));
			Assert.DoesNotContain(listener.Stages, s => s.IsClear);
		}

		// The started stage (Stage.Start "blitzTrial") is a blitz trial duel of the blitz deck (its cards at the user's levels)
		// against the stage's opponent of the day.
		[Fact]
		public void AStageIsPlayedWithTheBlitzDeckAgainstItsOpponent()
		{
			using (var net = Connect())
			{
				OpenScreen(net);
				Assert.True(Start(net, 800001));
			}

			DuelParameter duel = listener.Started.DuelParameter;
			Assert.Equal(new object[] { DuelType.BlitzTrial, 800001 }, new object[] { duel.Type, duel.stageID });
			Assert.Equal(new[] { "ThorJaneFoster:2", "SpiderManPeterParker:4" }, duel.GetDeckInfo(PlayerNo.Player1).Cards.Select(c => c.CardName + ":" + c.Level));
			Assert.Equal("LokiLaufeyson", duel.GetDeckInfo(PlayerNo.Player2).LeaderCard);
			Assert.Equal("rival1", listener.Started.DuelSceneParameter.OpponentName);
		}

		// The started stage's duel is opened by the duel scene (a blitz trial duel starts, DuelFactory.StartDuel), whose main
		// module has the blitz trial's duel module (BlitzPveModule) report the win (StoryModule.Finish, Stage.Finish) once the
		// end presentation has played, then DuelSceneEndModule shows the stage's result; back on the screen the stage is cleared.
		[Fact]
		public void AWonStageIsClearedOnTheScreen()
		{
			EngineLoop.Start("BlitzTrialTest", "MainUI");
			var state = new MVStateModule();
			try
			{
				using (var net = Connect(new MailModule(), new RewardModule(), new DuelSceneEndModule(), new MVSceneLoadModule(), state))
				{
					OpenScreen(net);
					SceneManager.sceneLoaded += DuelStartTest.BuildDuelScene;
					Start(net, 800001);
					// Each pump ends a frame and steps the engine so the duel scene loads. The
					// DuelModule is absent until it does.
					net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return GameSystem.FindModule<DuelModule>()?.Duel != null; });
					// Unhooked so scenes loaded later are not rebuilt.
					SceneManager.sceneLoaded -= DuelStartTest.BuildDuelScene;
					var module = GameSystem.FindModule<DuelModule>();
					Assert.True(module.Duel.HasFlag(DuelFlag.DuelStarted));
					// Player 2 giving up leaves the win to player 1, the user.
					module.AddDuelAction(new DuelActionGiveUpDuel(PlayerNo.Player2));
					net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return listener.Result != null; });
					OpenScreen(net);
				}
			}
			finally
			{
				// Done in finally so a failing test leaves neither this folder entry nor a running
				// engine to the next engine test.
				UnityEngine.Resources.Folder.Remove("Prefabs/UI/Character");
				EngineLoop.Quit();
			}

			Assert.Equal(800001, listener.Result.StageData.ID);
			Assert.Equal(new[] { true, false, false, false, false }, listener.Stages.Select(s => s.IsClear));
		}

		// A stage past the next one to clear is refused by the server (STAGE_NOT_OPEN): no duel starts.
		[Fact]
		public void AStageNotYetOpenDoesNotStart()
		{
			using (var net = Connect())
			{
				OpenScreen(net);
				// 800001 is not cleared yet, so 800002 is past the next stage to clear.
				Assert.False(Start(net, 800002));
			}
		}
	}
}
