/*
 * Scenario step that always validates and queues one ClearBattlefieldScript for its player.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Scenario
{
    public class ClearBattlefieldInstruction : Instruction
    {
        public ClearBattlefieldInstruction()
        {
        }

        public override bool Validate(Duel duel)
        {
            return true;
        }

        /// <summary>
        /// Builds a fresh list without calling base.Process, so the clear action is the only action
        /// returned.
        /// </summary>
        public override List<IDuelAction> Process(Duel duel)
        {
            List<IDuelAction> actions = new List<IDuelAction>();

            actions.Add(new ClearBattlefieldScript(PlayerNo));
            return actions;
        }
    }
}
