/*
 * The test sets up its own duel for stage 600001, serializes it into the user's infinity stage row
 * together with the opponent's profile JSON, and then starts the repository's first normal-chapter
 * stage. SwitchListener records the SwitchToDuel that the start dispatches, and the pump runs
 * until that message arrives. The assertions run after the connection is disposed, on the recorded
 * message. They check that the stage id and both decks came back unchanged, each in its own seat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.AI;
using GameServer;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json.Linq;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.Screens
{
	// The infinity mode's screen (InfinityModeSceneModule.StartInfinityDuel) starts its stage by
	// DuelFactory.CreateDuel(InfinityStageData): the server's Infinity.Start answers with the room and the duel it set up,
	// and CreateInfinityDuel switches to that duel (MVStateModule.SwitchToDuel).
	[Collection("Engine")]
	public class StageStartInfinityTest
	{
		/// <summary>
		/// This is a handler module passed to Connected so it receives dispatched messages; it
		/// keeps only the last SwitchToDuel.
		/// </summary>
		private class SwitchListener : Module
		{
			public MVStateModule.SwitchToDuel Got;

			[Handler]
			private void On(MVStateModule.SwitchToDuel msg)
			{
				Got = msg;
			}
		}

		[Fact]
		public void AnInfinityStageStartsTheDuelTheServerSetUp()
		{
			// Data is loaded first because the Duel below is built from the DB repositories.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			// The two decks hold different cards, so the final assertions can tell which seat got
			// which deck.
			var opponentDeck = new DeckInfo("Loki", "LokiLaufeyson", Enumerable.Repeat(new CardInfo("LokiLaufeyson", 2), 10).ToList());
			var myDeck = new DeckInfo("Deck 1", "PlayerMale01", Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 10).ToList());
			// the duel the server's rules set up for stage 600001 (Data ships no infinity stages: the screen's first stage stands here)
			var parameter = new DuelParameter(DuelType.Infinity, PlayerNo.Player1,
				new[] { new Leader("PlayerMale01", 1000, false), new Leader("LokiLaufeyson", 1000, false) },
				new[] { 1000, 1000 }, new[] { 1000, 1000 }, new[] { 3, 1 }, new[] { myDeck, opponentDeck },
				new[] { AIMode.Disable, AIMode.Default }, new[] { new AIScore(), new AIScore() },
				0, new[] { 1, 1 }, 0, new List<int> { 60 }, false);
			// stageID is set after construction; it is checked later on both the parameter and the
			// Duel.
			parameter.stageID = 600001;
			var duel = new EvtaRel.Duel.Duel(parameter, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository,
				new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable), new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table), new BattleConfigData(), null);

			var user = new UserState(7, "tester", 3);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", myDeck.Cards.Select(c => c.CardName).ToList());
			// The stage row holds the opponent's profile and deck as JSON plus the duel serialized
			// above; the assertions compare against these values.
			user.AddInfinityStage("600001", new JObject { ["userId"] = 0, ["userName"] = "Loki", ["userLevel"] = 1, ["deckInfo"] = JObject.FromObject(opponentDeck) }, duel.Serialize());
			var data = new ServerDataModule();
			var listener = new SwitchListener();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				// The start is asynchronous, so the pump runs until the listener has recorded the
				// switch.
				DuelFactory.CreateDuel(DB.InfinityModeDataRepository.GetFirstStageData(InfinityModeDataRepository.NORMAL_CHAPTER));
				net.PumpUntil(() => listener.Got != null);
			}

			// Read after the using block, since the recorded message outlives the connection.
			var got = listener.Got;
			Assert.Equal(600001, got.DuelParameter.stageID);
			Assert.Equal(600001, got.Duel.StageID);
			// Player2 must hold the opponent deck and Player1 the user's, which shows the seats
			// were not swapped.
			Assert.Equal(opponentDeck.Cards, got.DuelParameter.GetDeckInfo(PlayerNo.Player2).Cards);
			Assert.Equal(myDeck.Cards, got.DuelParameter.GetDeckInfo(PlayerNo.Player1).Cards);
		}
	}
}
