using System;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using EvtaRel;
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
    /// Faults a sweep of the duel rules' player actions and the shipped cards' abilities found, each through the duel as the game's
    /// AI practice module (DuelFactory) makes it from the game's data.
    /// </summary>
    [Collection("Engine")]
    public class ActionSweepTests
    {
        private static DuelModule StartPveDuel(string myCard)
        {
            BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
            DB.PreAssetBundleInit();
            DB.PostAssetBundleInit();
            GameSystem.Cleanup();
            GameSystem.Initialize();
            GameSystem.Config.SetBool("UseBattleConfig", true);
            GameSystem.Config.Set("FeatureMatrix", "Release");
            GameSystem.RegisterModule(new ServerDataModule());
            GameSystem.RegisterModule(new CardModule());
            var score = DB.AIDataRepository.GetAIScore(AIMode.Default);
            var deck = new DeckInfo("Mine", "PlayerMale01", Enumerable.Repeat(new CardInfo(myCard, 1), 12).ToList());
            var parameter = DuelParameterFactory.Create(DuelType.PVE, PlayerNo.Player1,
                new[] { new Leader("PlayerMale01", 20, false), new Leader("PlayerFemale01", 20, false) },
                new[] { 20, 20 }, new[] { 20, 20 }, new[] { 1, 1 }, new[] { deck, deck },
                new[] { AIMode.Default, AIMode.Default }, new[] { score, score }, 0, new[] { 3, 3 }, 0);
            var module = DuelFactory.CreateDuelModules(DuelType.PVE).OfType<DuelModule>().Single();
            GameSystem.RegisterModule(module);
            module.CreateDuel(parameter);
            module.StartDuel();
            for (var i = 0; i < 20 && module.Duel.Phase != Phase.MainPhase; i++)
            {
                module.AddDuelAction(module.Duel.CreateEndPhaseAction(false));
            }
            return module;
        }

        [Fact]
        public void AnEventCardAimedAtTheOpponentLeaderIsPlayedOnAnyFieldSlot()
        {
            // ThorJaneFoster targets the opponent leader (not a non-targetting card): the duel scene offers it the slots
            // GetValidatedSlotList finds, and the AI tries it on each slot. DuelCalculator.CheckEventCardUsable asked the slot to
            // be a target's slot, which a leader target has none of: no slot was valid and the card could never be played
            var module = StartPveDuel("ThorJaneFoster");
            var duel = module.Duel;
            var me = duel.TurnSide;
            var card = duel.GetPlayer(me).GetHand().GetCardList().First().CardId;
            duel.GetPlayer(me).ResourceCount = 3;

            var slots = module.GetValidatedSlotList(me, card);
            Assert.NotEmpty(slots);
            module.AddDuelAction(new DuelActionUseActionCard(me, card, slots[0].SlotEnum));

            Assert.Equal(19, duel.GetPlayer(me.GetOppositePlayerNo()).HP);
            Assert.Equal(0, duel.GetPlayer(me).ResourceCount);
            GameSystem.Cleanup();
        }
    }
}
