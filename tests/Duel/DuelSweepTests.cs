using System;
using System.Collections.Generic;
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
    /// Faults an AI-vs-AI sweep of the shipped decks found in the duel rules and their data, each through the duel the duel scene opens (the game's duel modules, DuelFactory) on the game's data.
    /// </summary>
    [Collection("Engine")]
    public class DuelSweepTests
    {
        /// <summary>
        /// An empty receiver with no handlers: these tests check the duel's state, not the scene's
        /// messages.
        /// </summary>
        private class Receiver
        {
        }

        [Fact]
        public void TheAiPlaysTheAiPracticesSampleDecks()
        {
            // InitialDeckDataRepository.GetAIPracticeDeck gives the AI practice's opponent one of SampleDeck1-4; SampleDeck2-4 name
            // EinherjarGuard and IronManBlackAndGoldArmorTonyStark, which Data/CardData lacked: the AI failed on them in its hand
            // The practice the duel scene opened (with its line attack options), both sides played by the AI (AIModule) on the
            // frame loop, the phases no one plays ended by the scene.
            Tests.DuelScene.PresentationDuel.Boot("EinherjarGuard");
            // AI_RunOnMT is off for every AI test here, before any frame is stepped, so the AI
            // acts within the frames the loop below counts.
            GameSystem.Config.SetBool("AI_RunOnMT", false);
            // Player1's deck is SampleDeck2 and Player2's is SampleDeck3, so both of the two cards
            // can reach an AI hand. Every array is indexed by side, Player1 first.
            var parameter = new DuelParameter(DuelType.PVE, PlayerNo.Player1,
                new[] { new Leader("PlayerMale01", 20, false), new Leader("PlayerFemale01", 20, false) },
                new[] { 20, 20 }, new[] { 20, 20 }, new[] { 1, 1 },
                new[] { (DeckInfo)DB.InitialDeckDataRepository.Get("SampleDeck2"), (DeckInfo)DB.InitialDeckDataRepository.Get("SampleDeck3") },
                new[] { AIMode.Default, AIMode.Default }, new[] { new AIScore(), new AIScore() },
                0, new[] { 3, 3 }, 0, new List<int> { 60 }, false);
            // A frame length of one second lets each turn's timed presentation finish in few
            // frames, so 15 turns fit in the 20000-frame cap. The finally block restores it.
            UnityEngine.StandIn.EngineLoop.FrameSeconds = 1f;
            try
            {
                // AllOutAttackOptionModule supplies the options for the line attacks the AIs will
                // trigger.
                var duel = Tests.DuelScene.PresentationDuel.Open(parameter, new Receiver(), null, new AllOutAttackOptionModule()).Duel;
                // 15 turns: each side has drawn most of its deck, both of those cards among them
                for (var frame = 0; frame < 20000 && duel.Turn <= 15 && !duel.IsDuelEnd; frame++)
                {
                    UnityEngine.StandIn.EngineLoop.Step();
                }
                // This fails only when the frame cap ran out first, which is what an AI stuck on a
                // card looks like.
                Assert.True(duel.Turn > 15 || duel.IsDuelEnd);
            }
            finally
            {
                // The frame loop is static and shared by the "Engine" collection, so the 1/60 s
                // frame is put back before Restore.
                UnityEngine.StandIn.EngineLoop.FrameSeconds = 1f / 60f;
                Tests.DuelScene.PresentationDuel.Restore();
            }
        }

        [Fact]
        public void TheDefaultAiFillsABattleLineToAttackTheOpponentsLeader()
        {
            // Data/AIScore's Default weighed the opponent leader's hp the wrong way (AICalculator scores it as lost hp): the AI
            // kept away from every battle-line attack and duels between AIs never ended. The duel the duel scene opened, each
            // side's first two characters recruited through the scene's input (a recruit ends the turn), then my side played
            // by the Default AI (AIModule) on the frame loop
            Tests.DuelScene.PresentationDuel.Boot("SpiderManPeterParker");
            GameSystem.Config.SetBool("AI_RunOnMT", false);
            try
            {
                // AllOutAttackOptionModule is needed because the assertion below waits for a line
                // attack to play.
                var module = Tests.DuelScene.PresentationDuel.Open(Tests.DuelScene.PresentationDuel.Parameter(DuelType.PVE, "SpiderManPeterParker"), new Receiver(), null, new AllOutAttackOptionModule());
                var duel = module.Duel;
                // The order alternates sides, mine then the opponent's, because each recruit ends
                // the turn. Slots below Slot10 are Player1's.
                foreach (var slot in new[] { SlotEnum.Slot1, SlotEnum.Slot10, SlotEnum.Slot2, SlotEnum.Slot11 })
                {
                    var side = slot < SlotEnum.Slot10 ? PlayerNo.Player1 : PlayerNo.Player2;
                    Tests.DuelScene.PresentationDuel.ToMainPhase(module, side);
                    // Two resources pay for one recruit of the hand's cost-2 cards, whatever this
                    // turn's gain was.
                    duel.GetPlayer(side).ResourceCount = 2;
                    new DuelSceneMainModule.AddActionMessage { Action = new DuelActionRecruitCharacter(side, duel.GetPlayer(side).GetHand().GetCardList().First().CardId, slot) }.Dispatch();
                }
                // My third main phase, with one line two characters full; only the AI can fill
                // Slot3 now.
                Tests.DuelScene.PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
                duel.GetPlayer(PlayerNo.Player1).ResourceCount = 2;

                duel.GetAIPlayer(PlayerNo.Player1).AIMode = AIMode.Default;
                // The loop waits past my turn and until the scheduler is empty, so the line
                // attack's presentation has played out before the HP is read.
                for (var frame = 0; frame < 600 && (duel.TurnSide == PlayerNo.Player1 || !ClientMV.Presentation.Scheduler.IsEmpty()); frame++)
                {
                    UnityEngine.StandIn.EngineLoop.Step();
                }

                // Slot3 fills the first line: its three characters (attack 2 each) hit the opponent's leader
                Assert.Equal(PlayerNo.Player1, duel.Battlefield.GetSlot(SlotEnum.Slot3).GetCharacter()?.Controller);
                // Three hits of 2 take 6 off the opponent leader's HP, leaving 14.
                Assert.Equal(14, duel.GetPlayer(PlayerNo.Player2).HP);
            }
            finally
            {
                Tests.DuelScene.PresentationDuel.Restore();
            }
        }

        [Fact]
        public void AnOriginalStoryTurnEndGivesTheNextPlayerItsResourcesFromTheFragmentTable()
        {
            // Data/BattleConfig's OriginalStory uses the fragment table, which TurnByCosmicFragmentTable reads by turn and side
            // ("1A", "1B", ...); Data/CosmicFragmentCreateRatio's rows were keyed by turn only and every turn end failed. The
            // event stage's duel (EventModeDuelModule) the duel scene opened, my main phase ended as the end-turn input does
            Tests.DuelScene.PresentationDuel.Boot("SpiderManPeterParker");
            try
            {
                var parameter = Tests.DuelScene.PresentationDuel.Parameter(DuelType.OriginalStory, "SpiderManPeterParker");
                // This stage ID is carried into the EventModeDuelSceneParameter below.
                parameter.stageID = 400001;
                var module = Tests.DuelScene.PresentationDuel.Open(new MVStateModule.SwitchToDuel { DuelParameter = parameter,
                    DuelSceneParameter = new EventModeDuelSceneParameter("Mine", "AI", parameter.stageID) }, new Receiver());
                // Reaching Player2's main phase means passing my turn end, the step that used to
                // fail.
                Tests.DuelScene.PresentationDuel.ToMainPhase(module, PlayerNo.Player2);

                // The turn number counts rounds: Player2's first turn is still turn 1, the "1B"
                // row of the fragment table.
                Assert.Equal((1, PlayerNo.Player2), (module.Duel.Turn, module.Duel.TurnSide));
                // A range, not a value: the gain comes from the shipped table's row, which this
                // test does not pin.
                Assert.InRange(module.Duel.GetPlayer(PlayerNo.Player2).ResourceCount, 3, 6);
            }
            finally
            {
                Tests.DuelScene.PresentationDuel.Restore();
            }
        }
    }
}
