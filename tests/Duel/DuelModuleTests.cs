using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.DuelScene;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using IxmeZa;
using Melvezo;
using Xunit;
using Assert = Xunit.Assert;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.Duel
{
    /// <summary>
    /// ClientMV.DuelModule: the duel the duel scene opened from the game's data tables (DB), played on the frame loop; the AI's brain
    /// (AIBrain) choosing the actions.
    /// </summary>
    [Collection("Engine")]
    public class DuelModuleTests
    {
        /// <summary>
        /// Records the owner of every recruited character, from the presentation's recruit
        /// messages.
        /// </summary>
        private class Receiver
        {
            public readonly List<PlayerNo> Recruits = new List<PlayerNo>();

            [Handler]
            void OnRecruit(ClientMV.Presentation.RecruitCharacterMessage msg)
            {
                Recruits.Add(msg.CardToRecruit.Owner);
            }
        }

        [Fact]
        public void TheAiBrainPlaysBothSidesOfADuelMadeFromTheGameDataTurnAfterTurn()
        {
            // the practice the duel scene opened (with its line attack options), both sides played by the AI (AIModule) on the
            // frame loop, the phases no one plays ended by the scene; the campaign stages' start: 3 resources in hand
            // (InitialResourceDefault), 2 on the field
            Tests.DuelScene.PresentationDuel.Boot("SpiderManPeterParker");
            // AI_RunOnMT is turned off, so the AI's choices are made within the frame steps below.
            GameSystem.Config.SetBool("AI_RunOnMT", false);
            var deck = Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 12).ToList();
            var parameter = new DuelParameter(DuelType.PVE, PlayerNo.Player1,
                new[] { new Leader("PlayerMale01", 20, false), new Leader("PlayerFemale01", 20, false) },
                new[] { 20, 20 }, new[] { 20, 20 }, new[] { 1, 1 },
                new[] { new DeckInfo("Mine", "PlayerMale01", deck), new DeckInfo("AI", "PlayerFemale01", deck.ToList()) },
                new[] { AIMode.Default, AIMode.Default }, new[] { new AIScore(), new AIScore() },
                0, new[] { 3, 3 }, 2, new List<int> { 60 }, false);
            var receiver = new Receiver();
            // One second per frame moves timed steps along quickly. The finally block restores
            // 1/60.
            UnityEngine.StandIn.EngineLoop.FrameSeconds = 1f;
            try
            {
                var duel = Tests.DuelScene.PresentationDuel.Open(parameter, receiver, null, new AllOutAttackOptionModule()).Duel;
                Assert.True(duel.HasFlag(DuelFlag.DuelStarted));
                Assert.Equal(3, duel.GetPlayer(PlayerNo.Player1).ResourceCount);
                Assert.Equal(3, duel.GetPlayer(PlayerNo.Player2).ResourceCount);
                var cubes = 0;
                duel.Battlefield.ForEachSlot(slot => cubes += slot.SlotConditions.OfType<CosmicCubeCondition>().Count());
                Assert.Equal(2, cubes);
                // Bounded by both the frame count and the turn count, so a stalled duel fails the
                // test instead of hanging.
                for (var frame = 0; frame < 20000 && duel.Turn <= 20 && !duel.IsDuelEnd; frame++)
                {
                    UnityEngine.StandIn.EngineLoop.Step();
                }

                // every action the brain chose was played; the turns went on (or a battle line won) and both sides recruited
                // more than their starting resources pay for: they picked up the resources dropped on the field
                Assert.True(duel.Turn > 20 || duel.IsDuelEnd);
                // 6 is what the two sides' starting 3 resources each would pay for.
                Assert.True(receiver.Recruits.Count > 6);
                Assert.Contains(PlayerNo.Player1, receiver.Recruits);
                Assert.Contains(PlayerNo.Player2, receiver.Recruits);
            }
            finally
            {
                UnityEngine.StandIn.EngineLoop.FrameSeconds = 1f / 60f;
                Tests.DuelScene.PresentationDuel.Restore();
            }
        }

        [Fact]
        public void AnEventCardTriggerFromTheTriggerDataDealsTheCardsTriggerValue()
        {
            // Data/TriggerData: ThorJaneFoster deals {0} damage to the opponent leader, {0} being its triggerValue1 (1) at every level;
            // the duel is the one the duel scene opened, played to the player's main phase
            var module = Tests.DuelScene.PresentationDuel.Start("ThorJaneFoster", new Receiver());
            Tests.DuelScene.PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
            var trigger = Assert.Single(DB.TriggerDataRepository.GetTriggerDatas("ThorJaneFoster"));
            // Only levels above 0 are compared, so any level-0 entry in the data does not matter.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, trigger.Parameters.Keys.Where(level => level > 0).OrderBy(level => level));
            Assert.All(trigger.Parameters.Values, parameters => Assert.Equal("1", parameters["Damage"]));

            var duel = module.Duel;
            var me = duel.TurnSide;
            var other = me.GetOppositePlayerNo();
            var card = duel.GetPlayer(me).GetHand().GetCardList().First().CardId;
            // cost 3: too dear with no resources, the module refuses it
            var use = new DuelActionUseActionCard(me, card, null);
            duel.GetPlayer(me).ResourceCount = 0;
            Assert.False(module.IsValidAction(use));
            duel.GetPlayer(me).ResourceCount = 3;
            Assert.True(module.IsValidAction(use));
            new DuelSceneMainModule.AddActionMessage { Action = use }.Dispatch();

            Assert.Equal(19, duel.GetPlayer(other).HP);
            Assert.NotNull(duel.GetPlayer(me).GetUsedZone().FindCardById(card));
            Tests.DuelScene.PresentationDuel.Restore();
        }
    }
}
