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
    /// Faults a sweep of the duel's player actions (replace, move, all-out attack, give-up) and the AI's choice among them found,
    /// each through the PvE duel module DuelFactory makes, on the game's data.
    /// </summary>
    [Collection("Engine")]
    public class PlayerActionSweepTests
    {
        [Fact]
        public void TheDefaultAiReplacesTheCardsItCannotPay()
        {
            // AIBrain's ChangeUnusableCards task (AICalculator.CreateReplaceAction) replaces the hand cards dearer than the AI's
            // resources; Data/AIBrain's Default brain, which every AI mode uses, lacked it: the AI never replaced a card
            BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
            DB.PreAssetBundleInit();
            DB.PostAssetBundleInit();
            GameSystem.Cleanup();
            GameSystem.Initialize();
            GameSystem.Config.SetBool("UseBattleConfig", true);
            GameSystem.Config.Set("FeatureMatrix", "Release");
            GameSystem.RegisterModule(new ServerDataModule());
            GameSystem.RegisterModule(new CardModule());
            var deck = new DeckInfo("Mine", "PlayerMale01", Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 12).ToList());
            var score = DB.AIDataRepository.GetAIScore(AIMode.Default);
            var parameter = DuelParameterFactory.Create(DuelType.PVE, PlayerNo.Player1,
                new[] { new Leader("PlayerMale01", 20, false), new Leader("PlayerFemale01", 20, false) },
                new[] { 20, 20 }, new[] { 20, 20 }, new[] { 1, 1 }, new[] { deck, deck },
                new[] { AIMode.Default, AIMode.Default }, new[] { score, score }, 0, new[] { 3, 3 }, 0);
            var module = DuelFactory.CreateDuelModules(DuelType.PVE).OfType<DuelModule>().Single();
            GameSystem.RegisterModule(module);
            module.CreateDuel(parameter);
            module.StartDuel();
            var duel = module.Duel;
            for (var i = 0; i < 20 && duel.Phase != Phase.MainPhase; i++)
            {
                module.AddDuelAction(duel.CreateEndPhaseAction(false));
            }
            var me = duel.TurnSide;
            // no resources: every card in hand (cost 2) is unusable
            duel.GetPlayer(me).ResourceCount = 0;
            var hand = duel.GetPlayer(me).GetHand().GetCardList().Select(card => card.CardId).ToList();

            var action = Assert.IsType<ReplaceCard>(DuelModuleTests.Think(module));
            module.AddDuelAction(action);

            Assert.Equal(hand.OrderBy(id => id), action.cardIdList.OrderBy(id => id));
            Assert.All(duel.GetPlayer(me).GetHand().GetCardList(), card => Assert.True(card.IsReplaced));
            Assert.Equal(Phase.MainPhase, duel.Phase);
            GameSystem.Cleanup();
        }
    }
}
