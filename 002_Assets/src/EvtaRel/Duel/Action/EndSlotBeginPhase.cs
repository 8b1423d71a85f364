/*
 * Ends the slot begin phase for the turn-side player. Every player gains one resource. Each player
 * who cannot recruit is marked SlotReady in advance. The duel moves to the spinning phase if at
 * least one player can recruit, and straight to the main phase otherwise.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using IExecution = EvtaRel.Duel.Execution.IExecution;

namespace EvtaRel.Duel.Action
{
    class EndSlotBeginPhase : DuelActionBase
    {
        public EndSlotBeginPhase(PlayerNo playerNo) : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            if (duel.TurnSide != playerNo)
            {
                return false;
            }

            if (duel.Phase != Phase.SlotBeginPhase)
            {
                return false;
            }

            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> executions = new List<IExecution>();

            // These resource gains are only queued here, so the recruit checks below still see the
            // duel without them.
            foreach (var p in Duel.GetPlayerNoList())
            {
                executions.AddRange(SlotMachineDuelCalculator.AddPlayerResource(duel, p, 1));
            }   
            
            bool gotoSpinningPhase = false;
            duel.ForeachPlayer(player => 
            {
                bool recruitable = SlotMachineDuelCalculator.CheckRecruitAble(duel, player.PlayerNo);
                if (!recruitable)
                {
                    // Marking a player who cannot recruit as SlotReady now lets StopSlotMachine
                    // move on as soon as the other player stops.
                    executions.Add(new SetPlayerFlag(player.PlayerNo, PlayerFlag.SlotReady));
                }else
                {
                    gotoSpinningPhase = true;
                }
            });

            if (gotoSpinningPhase)
            {
                executions.Add(new SetPhase(playerNo.GetOppositePlayerNo(), Phase.SlotSpinningPhase, 1.0f));
            }
            else
            {
                executions.Add(new SetPhase(playerNo.GetOppositePlayerNo(), Phase.SlotMainPhase, 0.2f));
            }

            return executions;
        }
    }
}
