/*
 * Ends the slot action-card phase as a two-step handshake between the players. The first player to
 * finish only marks itself SlotReady. The second player to finish clears that mark and moves the
 * duel to the slot main phase.
 */
using System.Collections.Generic;

namespace EvtaRel.Duel.Action
{
    class DuelActionEndSlotActionCardPhase : DuelActionBase
    {
        public DuelActionEndSlotActionCardPhase(PlayerNo playerNo) : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            if (duel.Phase != Phase.SlotActionCardPhase)
            {
                return false;
            }

            return true;
        }

        public override List<Execution.IExecution> Process(Duel duel)
        {
            List<Execution.IExecution> executions = new List<Execution.IExecution>();

            var isOppositeReady = duel.GetPlayer(playerNo.GetOppositePlayerNo()).HasFlag(PlayerFlag.SlotReady);
            // For example, if Player2 already has SlotReady when Player1 ends the phase, Player2's
            // flag is cleared so the next handshake starts fresh, and both sides move on.
            if (isOppositeReady)
            {
                executions.Add(new Execution.UnsetPlayerFlag(playerNo.GetOppositePlayerNo(), PlayerFlag.SlotReady));
                executions.Add(new Execution.SetPhase(duel.TurnSide, Phase.SlotMainPhase, 1.0f));
            }
            else
            {
                executions.Add(new Execution.SetPlayerFlag(playerNo, PlayerFlag.SlotReady));
            }

            return executions;
        }
    }
}
