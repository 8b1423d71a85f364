using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.Duel
{
    /// <summary>
    /// Faults a sweep of the duel rules' turn resources and the AI modes of the game's duels found, each through the duel modules
    /// DuelFactory makes for the duel type, on the game's data.
    /// </summary>
    [Collection("Engine")]
    public class RuleSweepTests
    {
        private class Receiver
        {
        }

        /// <summary>
        /// Builds a duel without the scene. The data is loaded before GameSystem is reset, Cleanup
        /// clears the previous test's modules, and the DuelModule is registered before CreateDuel.
        /// The caller must call GameSystem.Cleanup afterwards.
        /// </summary>
        private static List<IModule> CreateDuel(DuelType type, AIMode[] aiModes)
        {
            // DB reads its data from the test's output directory.
            BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
            DB.PreAssetBundleInit();
            DB.PostAssetBundleInit();
            GameSystem.Cleanup();
            Host.Program.GiveBuildConfig();
            GameSystem.Initialize();
            GameSystem.RegisterModule(new ServerDataModule());
            GameSystem.RegisterModule(new CardModule());
            // Both sides get twelve copies of one card, so every draw is the same.
            var deck = new DeckInfo("Mine", "PlayerMale01", Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 12).ToList());
            var parameter = DuelParameterFactory.Create(type, PlayerNo.Player1,
                new[] { new Leader("PlayerMale01", 20, false), new Leader("PlayerFemale01", 20, false) },
                new[] { 20, 20 }, new[] { 20, 20 }, new[] { 1, 5 }, new[] { deck, deck }, aiModes,
                aiModes.Select(DB.AIDataRepository.GetAIScore).ToArray(), 0, new[] { 3, 3 }, 0);
            // Single throws unless the duel type's modules hold exactly one DuelModule.
            var modules = DuelFactory.CreateDuelModules(type);
            var module = modules.OfType<DuelModule>().Single();
            GameSystem.RegisterModule(module);
            module.CreateDuel(parameter);
            return modules;
        }

        [Fact]
        public void TheAiPracticesOpponentPlaysItsTurn()
        {
            // DuelFactory's AI practice gives its opponent AIMode.AIPractice; Data/AIMode had only Default, so the opponent's
            // brain had no tasks: AIModule thought again every frame and the practice stood still on the opponent's first turn
            // the practice the duel scene opened, the player's main phases ended as the end-turn input does
            Tests.DuelScene.PresentationDuel.Boot("SpiderManPeterParker");
            GameSystem.Config.SetBool("AI_RunOnMT", false);
            var parameter = Tests.DuelScene.PresentationDuel.Parameter(DuelType.PVE, "SpiderManPeterParker");
            // Index 1 is Player2, the practice's opponent.
            parameter.AIModes[1] = AIMode.AIPractice;
            var module = Tests.DuelScene.PresentationDuel.Open(parameter, new Receiver());
            var duel = module.Duel;
            Tests.DuelScene.PresentationDuel.ToMainPhase(module, PlayerNo.Player2);

            // the brain yields a frame for each action it weighs (about a hundred here)
            for (var frame = 0; frame < 300 && duel.Phase == Phase.MainPhase; frame++)
            {
                // GameSystem is stepped directly, without the scene's frame loop.
                GameSystem.Update();
                GameSystem.EndFrame();
            }

            Assert.NotEqual(Phase.MainPhase, duel.Phase);
            Tests.DuelScene.PresentationDuel.Restore();
        }

        [Fact]
        public void ATurnEndGivesTheNextPlayerItsTurnStartGainFromTheFragmentTable()
        {
            // EndTurnEndPhase gives the next player DuelCalculator.GetCurrentCosmicGainCount, the resources a player gains by
            // the basic rule (TurnStartGainCosmic columns); it read the table's fragments dropped on the field instead
            var module = CreateDuel(DuelType.OriginalStory, new[] { AIMode.Disable, AIMode.Default }).OfType<DuelModule>().Single();
            var duel = module.Duel;
            // a table whose turn-start gain is always 3 and whose dropped fragments are always 0
            var row = new TurnByCosmicFragmentData("1", 100, 0, 0, 0, 0, 0, 0, 100, 100, 0, 0, 0);
            // Only turn 1's rows are needed: "1A" for Player1 and "1B" for Player2. The loop below
            // stops at Player2's first turn.
            duel.TurnByCosmicFragmentTable = new TurnByCosmicFragmentTable(new Dictionary<string, TurnByCosmicFragmentData> { { "1A", row }, { "1B", row } });
            // the rules' part of EventModeDuelModule, as DuelSweepTests drives it
            PveModule.AddDuelAction(new DuelActionStartDuel(duel.MyPlayerNo), duel, null);
            // Each end-phase action moves one phase on; 20 is a cap in case the turn never passes.
            for (var i = 0; i < 20 && duel.TurnSide != PlayerNo.Player2; i++)
            {
                PveModule.AddDuelAction(duel.CreateEndPhaseAction(false), duel, null);
            }

            Assert.Equal(6, duel.GetPlayer(PlayerNo.Player2).ResourceCount);
            // This drops the modules CreateDuel registered in GameSystem.
            GameSystem.Cleanup();
        }
    }
}
