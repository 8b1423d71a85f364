/*
 * Runs the scenario's before-start instructions. An instruction runs when it has uses remaining,
 * its conditions hold and its Validate passes; its use count is then decremented. Its
 * condition-derived actions and then its own actions are each validated and processed in that
 * order. All resulting executions are collected into one list.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Scenario;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
    class InitScenarioAction : DuelActionBase
    {

        public InitScenarioAction(PlayerNo playerNo) : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            // Not gated by IsDebugUsable, unlike the scripts here; it only needs a scenario to be
            // present.
            return duel.Scenario != null;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();
            foreach (Instruction instruction in duel.Scenario.beforeStartDuelInsctruction)
            {
                if(instruction.Remains > 0 && instruction.CheckConditions(duel) && instruction.Validate(duel))
                {
                    // Decremented before processing, so an instruction with Remains 1 runs once
                    // and is skipped on later passes.
                    instruction.Remains--;
                    var conditionActions = instruction.Process(duel);
                    foreach (var action in conditionActions)
                    {
                        // Actions that fail Validate are skipped silently and do not stop the
                        // instruction's other actions.
                        if(action.Validate(duel))
                        {
                            ret.AddRange( action.Process(duel));
                        }
                    }

                    foreach (var action in instruction.Actions)
                    {
                        if (action.Validate(duel))
                        {
                            ret.AddRange(action.Process(duel));
                        }
                    }

                    // Called inside the loop after every instruction that ran, not once at the
                    // end.
                    duel.Scenario.RepeatScenario(duel);
                }
            }
            return ret;
        }
    }
}
