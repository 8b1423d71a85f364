/*
 * Debug action that emits one HideEffectScript execution for the serialized effectName.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{

    public class DuelActionHideEffectScript : DuelActionBase
    {
        [JsonProperty] private readonly string effectName;

        public DuelActionHideEffectScript(PlayerNo playerNo, string effectName) : base(playerNo)
        {
            this.effectName = effectName;
        }


        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }


        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            // The name is passed on as-is and is not checked against the duel, so an unknown or
            // null name still yields the execution.
            executions.Add(new HideEffectScript(this.effectName));

            return executions;
        }
    }
}
