/*
 * A player's action that orders every matched battle line to attack during the main phase.
 * Validate requires the main phase and at least one available matched slot. Process returns attack
 * executions, then a move to the next phase, then in campaign stages a UI-side flag.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
    public class AllOutAttackAction : DuelActionBase
    {
        public AllOutAttackAction(PlayerNo playerNo) : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            if (duel.Phase != Phase.MainPhase)
            {
                return false;
            }
            var availableMatchedSlots = DuelCalculator.GetMatchedSlots(duel, playerNo, true, true, true);
            if (availableMatchedSlots.Count <= 0)
            {
                return false;
            }
            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> Executions = new List<IExecution>();
            Executions.AddRange(DuelCalculator.CreateBattleLineAttackExecutions(duel, playerNo));
            // The phase advance is skipped while the duel carries DisableEndPhase, so the duel
            // stays in its current phase after the attacks.
            if (duel.HasFlag(DuelFlag.DisableEndPhase) == false)
            {
                Executions.Add(new SetPhase(playerNo, duel.GetNextPhase()));
            }
            if (duel.DuelType == DuelType.CampaignStage)
            {
                // Picks ShowSmallUIToRight when the acting player is not the local player, and
                // ShowSmallUIToLeft otherwise.
                Executions.Add(new SetDuelFlag(true == (duel.MyPlayerNo != playerNo) ? DuelFlag.ShowSmallUIToRight : DuelFlag.ShowSmallUIToLeft, true));
            }
            return Executions;
        }
    }
}
