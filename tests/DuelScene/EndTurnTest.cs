using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.AI;
using IxmeZa;
using Melvezo;
using Xunit;
using Assert = Xunit.Assert;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.DuelScene
{
	[Collection("Engine")]
	public class EndTurnTest
	{
		// The player's end-turn input (the duel scene's AddActionMessage carrying the duel's end-phase action, as the
		// turn timer and the debug menu send it) reaches the duel module the game makes for a PvE duel, and the turn passes.
		[Fact]
		public void EndTurnInputPassesTheTurnToTheOpponent()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			GameSystem.Cleanup();
			GameSystem.Initialize();
			GameSystem.Config.SetBool("UseBattleConfig", true);
			// the build config's server kind (Resources/BuildConfig is not shipped)
			GameSystem.Config.Set("FeatureMatrix", "Release");
			var deck = Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 12).ToList();
			var parameter = new DuelParameter(DuelType.PVE, PlayerNo.Player1,
				new[] { new Leader("PlayerMale01", 20, false), new Leader("PlayerFemale01", 20, false) },
				new[] { 20, 20 }, new[] { 20, 20 }, new[] { 1, 1 },
				new[] { new DeckInfo("Mine", "PlayerMale01", deck), new DeckInfo("AI", "PlayerFemale01", deck.ToList()) },
				new[] { AIMode.Default, AIMode.Default }, new[] { new AIScore(), new AIScore() },
				0, new[] { 3, 3 }, 0, new List<int> { 60 }, false);
			var module = DuelFactory.CreateDuelModules(DuelType.PVE).OfType<DuelModule>().Single();
			GameSystem.RegisterModule(module);
			var main = new DuelSceneMainModule();
			GameSystem.RegisterModule(main);
			module.CreateDuel(parameter);
			main.StartDuel(PlayerNo.Player1, null);
			module.StartDuel();
			var duel = main.Duel;

			for (var i = 0; i < 20 && !(duel.Phase == Phase.MainPhase && duel.TurnSide == main.MyPlayerNo); i++)
			{
				new DuelSceneMainModule.AddActionMessage { Action = duel.CreateEndPhaseAction() }.Dispatch();
			}
			Assert.Equal(Phase.MainPhase, duel.Phase);
			Assert.Equal(main.MyPlayerNo, duel.TurnSide);

			new DuelSceneMainModule.AddActionMessage { Action = duel.CreateEndPhaseAction() }.Dispatch();
			Assert.NotEqual(Phase.MainPhase, duel.Phase);
			for (var i = 0; i < 20 && duel.Phase != Phase.MainPhase; i++)
			{
				new DuelSceneMainModule.AddActionMessage { Action = duel.CreateEndPhaseAction() }.Dispatch();
			}
			Assert.Equal(main.OpponentPlayerNo, duel.TurnSide);
			Assert.Equal(Phase.MainPhase, duel.Phase);
			GameSystem.Cleanup();
		}
	}
}
