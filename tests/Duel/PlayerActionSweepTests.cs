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
    /// each through the PvE duel the duel scene opens (DuelFactory's modules), on the game's data.
    /// </summary>
    [Collection("Engine")]
    public class PlayerActionSweepTests
    {
        [Fact]
        public void TheDefaultAiReplacesTheCardsItCannotPay()
        {
            // AIBrain's ChangeUnusableCards task (AICalculator.CreateReplaceAction) replaces the hand cards dearer than the AI's
            // resources; Data/AIBrain's Default brain, which every AI mode uses, lacked it: the AI never replaced a card. The
            // duel the duel scene opened, my side played by the Default AI (AIModule) on the frame loop from my main phase
            Tests.DuelScene.PresentationDuel.Boot("SpiderManPeterParker");
            GameSystem.Config.SetBool("AI_RunOnMT", false);
            try
            {
                // The test object serves as the receiver; it has no handlers.
                var module = Tests.DuelScene.PresentationDuel.Open(Tests.DuelScene.PresentationDuel.Parameter(DuelType.PVE, "SpiderManPeterParker"), this);
                var duel = module.Duel;
                Tests.DuelScene.PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
                var me = duel.GetPlayer(PlayerNo.Player1);
                // no resources: every card in hand (cost 2) is unusable
                me.ResourceCount = 0;

                duel.GetAIPlayer(PlayerNo.Player1).AIMode = AIMode.Default;
                // The loop stops on any of three conditions: the whole hand is replaced, the turn
                // has passed, or 600 frames have run.
                for (var frame = 0; frame < 600 && duel.TurnSide == PlayerNo.Player1 && !me.GetHand().GetCardList().All(card => card.IsReplaced); frame++)
                {
                    UnityEngine.StandIn.EngineLoop.Step();
                }

                // the whole hand replaced, the turn still the AI's
                Assert.All(me.GetHand().GetCardList(), card => Assert.True(card.IsReplaced));
                // Replacing cards must not end the turn. If the AI ended its turn instead of
                // replacing, the turn side or phase would differ here.
                Assert.Equal((Phase.MainPhase, PlayerNo.Player1), (duel.Phase, duel.TurnSide));
            }
            finally
            {
                Tests.DuelScene.PresentationDuel.Restore();
            }
        }
    }
}
