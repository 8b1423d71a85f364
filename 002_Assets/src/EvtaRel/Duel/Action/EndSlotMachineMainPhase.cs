/*
 * Ends the slot main phase. Attack-phase executions are computed on a clone of the duel. The turn
 * then passes to the opposite player, whose side is set to the slot begin phase.
 */
using System.Collections.Generic;

namespace EvtaRel.Duel.Action
{
    class EndSlotMachineMainPhase : DuelActionBase
    {
        public EndSlotMachineMainPhase(PlayerNo playerNo) : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            if (duel.Phase != Phase.SlotMainPhase)
            {
                return false;
            }

            return true;
        }

        public override List<Execution.IExecution> Process(Duel duel)
        {
            List<Execution.IExecution> executions = new List<Execution.IExecution>();

            // The attack executions are applied to the clone, so the Turn read below reflects
            // their effects. The caller still gets them in the returned list.
            Duel cloneDuel = duel.Clone() as Duel;

            var attackPhaseExecutions = SlotMachineDuelCalculator.CreateAttackPhaseExecutions(cloneDuel);
            executions.AddRange(attackPhaseExecutions);
            foreach (Execution.IExecution execution in attackPhaseExecutions)
            {
                execution.Execute(cloneDuel);
            }
            
            // Only Player2 ending the phase advances the turn counter, so one turn number covers a
            // Player1 half and a Player2 half.
            if (playerNo == PlayerNo.Player2)
            {
                executions.Add(new Execution.SetTurn(cloneDuel.Turn + 1));
            }

            executions.Add(new Execution.SetTurnSide(playerNo.GetOppositePlayerNo()));
            executions.Add(new Execution.SetPhase(playerNo.GetOppositePlayerNo(), Phase.SlotBeginPhase, 0.1f));

            return executions;
        }
    }
}
