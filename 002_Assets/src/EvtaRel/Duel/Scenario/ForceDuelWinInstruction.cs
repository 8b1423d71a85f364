/*
 * Scenario step that always validates and returns a single force-win action for its player,
 * without calling base.Process.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Scenario
{
    public class ForceDuelWinInstruction : Instruction
    {
        public ForceDuelWinInstruction()
        {
        }

        public override bool Validate(Duel duel)
        {
            return true;
        }

        public override List<IDuelAction> Process(Duel duel)
        {
            List<IDuelAction> actions = new List<IDuelAction>();

            actions.Add(new DuelActionForceDuelWinScript(PlayerNo));
            return actions;
        }
    }
}
