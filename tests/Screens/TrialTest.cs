using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.OperationScene;
using ClientMV.Presentation;
using ClientMV.Protocol;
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
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;
using StageState = ClientMV.Data.StageState;

namespace Tests.Screens
{
	// The trial screen (MVStateModule.State.Operation; its scene registers OperationSceneController): on registering, the
	// controller has OperationDataManager.InitStage reset the trial the first time (Stage.ResetTrial deals the opponents),
	// match each stage of Data/OperationData to its opponent and mark the progress (the "operation" stage row), and send
	// the screen OperationMessage.InitStageCall. The stage popup's start button sends StartDuelCall: DuelFactory.CreateDuel
	// (Stage.Start "operation") against that stage's opponent's deck; the duel's StoryDuelModule finishes it (Stage.Finish).
	[Collection("Engine")]
	public class TrialTest
	{
		private class Listener : Module
		{
			public OperationMessage.InitStageCall Screen;
			public MVStateModule.SwitchToDuel Duel;
			public MVStateModule.SwitchToDuelResult Result;

			[Handler]
			private void On(OperationMessage.InitStageCall msg)
			{
				Screen = msg;
			}

			[Handler]
			private void On(MVStateModule.SwitchToDuel msg)
			{
				Duel = msg;
			}

			[Handler]
			private void On(MVStateModule.SwitchToDuelResult msg)
			{
				Result = msg;
			}
		}

		/// <summary>
		/// Order matters: opponent i goes with stage 300001 + i, and test 116 compares the names in
		/// stage order against this array.
		/// </summary>
		private static readonly string[] Rivals = { "rival1", "rival2", "rival3" };

		// Opens the trial screen, then starts stage startId (and, if won, plays it to the opponent's surrender and opens
		// the screen again). Returns the screen as last shown; duel is the duel started, or null if it was refused.
		private static OperationMessage.InitStageCall Open(int startId, bool win, out MVStateModule.SwitchToDuel duel)
		{
			var user = new UserState(7, "tester", 3);
			user.AddStages("operation", new List<string> { "300001", "300002", "300003" });
			// Opponent levels run 4, 5, 6. Only rival1 plays StarLordPeterQuill, so the first
			// stage's duel can be told apart by its deck.
			user.SetTrialOpponents(UserState.TrialTypeId, JsonConvert.SerializeObject(Rivals.Select((name, i) => new TrialOpponent(name, 4 + i,
				JsonConvert.SerializeObject(new DeckInfo(name, "LokiLaufeyson", Enumerable.Repeat(new CardInfo(i == 0 ? "StarLordPeterQuill" : "ThorJaneFoster", 1), 12).ToList()))))));
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("SpiderManPeterParker", 12).ToList());
			var server = new ServerDataModule();
			var listener = new Listener();
			using (new DuelStartTest.SceneOnLoad())
			using (var net = new Connected(user, server, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(),
				new MailModule(), new RewardModule(), new DuelSceneEndModule(), listener, new StoryModule(), new StoryHistoryModule(), new MVSceneLoadModule(), new MVStateModule()))
			{
				net.PumpUntil(() => server.User != null);
				BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
				DB.PreAssetBundleInit();
				DB.PostAssetBundleInit();
				var screen = new OperationSceneController();
				GameSystem.RegisterModule(screen);
				net.PumpUntil(() => listener.Screen != null);
				// the stage popup's deck (StageStartPopup.InitializeDeck / SetDeck): the current deck
				var decks = GameSystem.FindModule<DeckModule>();
				decks.InitCurrentDeck(ClientMV.DeckEditor.DeckType.Default);
				decks.ScriptedDeckInfo = decks.CurrentDeckInfo;
				string refused = null;
				// A refused start sends no SwitchToDuel and only logs this line. Catching it lets
				// the pump stop instead of waiting for a duel that never comes. Later logs never
				// overwrite the first match.
				UnityEngine.Application.LogCallback onLog = (text, trace, type) => refused = text.StartsWith("Story.StartAsync is Failed") ? text : refused;
				UnityEngine.Application.logMessageReceived += onLog;
				new OperationMessage.StartDuelCall { ID = startId }.Dispatch();
				net.PumpUntil(() => listener.Duel != null || refused != null);
				// Removed before any return, so later tests' logs do not write into this captured
				// variable.
				UnityEngine.Application.logMessageReceived -= onLog;
				duel = listener.Duel;
				// A refused start, or a duel not to be won, returns the screen as first shown.
				if (duel == null || !win)
				{
					return listener.Screen;
				}
				var module = DuelStartTest.Opened(net);
				// The opponent surrenders, so the duel ends as the local player's win without
				// playing turns.
				module.AddDuelAction(new DuelActionGiveUpDuel(module.Duel.MyPlayerNo.GetOppositePlayerNo()));
				DuelStartTest.Frames(net, () => listener.Result != null);
				GameSystem.UnregisterModule(screen);
				// Cleared so the pump waits for the new controller's InitStageCall and does not
				// return the earlier one.
				listener.Screen = null;
				GameSystem.RegisterModule(new OperationSceneController());
				net.PumpUntil(() => listener.Screen != null);
				return listener.Screen;
			}
		}

		[Fact]
		public void TheScreenOpensWithTheServersOpponentsAndTheFirstStageToPlay()
		{
			var screen = Open(300001, false, out MVStateModule.SwitchToDuel duel);
			Assert.Equal(Rivals, screen.Data.Values.OrderBy(d => d.ID).Select(d => d.UserName));
			Assert.Equal(StageState.ToClear, screen.Data[300001].ClearData.State);
			Assert.DoesNotContain(screen.Data.Values, d => d.ClearData.IsCleared());
			Assert.False(screen.IsResettable);
			// the stage's duel is against its opponent's deck and level
			Assert.Equal(300001, duel.DuelParameter.stageID);
			var opponent = duel.DuelParameter.MyPlayerNo.GetOppositePlayerNo();
			Assert.All(duel.DuelParameter.GetDeckInfo(opponent).Cards, c => Assert.Equal("StarLordPeterQuill", c.CardName));
			Assert.Equal("rival1", duel.DuelSceneParameter.OpponentName);
		}

		[Fact]
		public void AWonStageIsClearedAndOpensTheNextOne()
		{
			var screen = Open(300001, true, out _);
			Assert.Equal(new[] { StageState.Cleared, StageState.ToClear, StageState.NotCleared },
				screen.Data.Values.OrderBy(d => d.ID).Select(d => d.ClearData.State));
		}

		// a stage after the one to play is not open: the server refuses its start and no duel begins
		[Fact]
		public void AStageNotYetOpenIsRefused()
		{
			Open(300002, false, out MVStateModule.SwitchToDuel duel);
			Assert.Null(duel);
		}
	}
}
