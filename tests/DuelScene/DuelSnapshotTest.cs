/*
 * Builds a PvE duel straight from the card database, saves it with a scene parameter that carries
 * a leader-change message, loads it back and checks what the recover message delivers. The game
 * system is reset and the database initialized first, because the duel's constructor reads the
 * database's repositories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.AI;
using IxmeZa;
using Melvezo;
using Xunit;
using Assert = Xunit.Assert;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.DuelScene
{
	// The duel debug menu's Save Duel (DuelSnapshot.SaveCurrentDuel) keeps a PvE duel with its scene parameter, whose
	// presentation messages are written with all their fields; its Load Duel (LoadJsonDuel) recovers both.
	[Collection("Engine")]
	public class DuelSnapshotTest
	{
		private class Listener
		{
			/// <summary>
			/// Holds the last recover-duel message dispatched; if none arrives it stays null and
			/// the assertion fails.
			/// </summary>
			public MVStateModule.SwitchToRecoverDuel Recovered;
			[Handler] private void On(MVStateModule.SwitchToRecoverDuel msg) { Recovered = msg; }
		}

		[Fact]
		public void ASavedDuelIsLoadedWithItsSceneParameter()
		{
			GameSystem.Cleanup();
			GameSystem.Initialize();
			// Points the bundle resources at the test's output directory before the database is
			// initialized.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var deck = new DeckInfo("Deck 1", "PlayerMale01", Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 10).ToList());
			// Each array holds one entry per player: both sides share the same ten-card deck, and
			// the player's AI is disabled while the opponent's uses the practice AI.
			var parameter = new DuelParameter(DuelType.PVE, PlayerNo.Player1,
				new[] { new Leader("PlayerMale01", 1000, false), new Leader("LokiLaufeyson", 1000, false) },
				new[] { 1000, 1000 }, new[] { 1000, 1000 }, new[] { 3, 1 }, new[] { deck, deck },
				new[] { AIMode.Disable, AIMode.AIPractice }, new[] { new AIScore(), new AIScore() },
				0, new[] { 1, 1 }, 0, new List<int> { 60 }, false);
			var duel = new EvtaRel.Duel.Duel(parameter, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository,
				new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable), new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table), new BattleConfigData(), null);
			var sceneParameter = new DuelSceneParameter("tester", "Loki") { ChangeLeaderMessage = new ChangeLeaderMessage { LeaderName = "LokiLaufeyson" } };
			var listener = new Listener();
			GameSystem.RegisterObject(listener);

			DuelSnapshot.SaveCurrentDuel(duel, sceneParameter);
			DuelSnapshot.LoadJsonDuel();

			// Compared as one tuple, so a mismatch shows all three values together.
			Assert.Equal((DuelType.PVE, "Loki", "LokiLaufeyson"),
				(listener.Recovered.Duel.DuelType, listener.Recovered.DuelSceneParameter.OpponentName, listener.Recovered.DuelSceneParameter.ChangeLeaderMessage.LeaderName));
			// Unregistered so later tests in the Engine collection do not feed this listener.
			GameSystem.UnregisterObject(listener);
		}
	}
}
