/*
 * Sets how many cards a player may hold after drawing, through a single execution of the same
 * name, in a duel where debug actions are usable.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class SetMaxHandAfterDraw : DuelActionBase
    {
        [JsonProperty] private readonly int maxHandAfterDrawCount;

        public SetMaxHandAfterDraw(PlayerNo playerNo, int maxHandAfterDrawCount)
            : base(playerNo)
        {
            this.maxHandAfterDrawCount = maxHandAfterDrawCount;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            // Inside this namespace the plain name SetMaxHandAfterDraw means this action class, so
            // the global path is needed to create the execution type.
            executions.Add(new global::EvtaRel.Duel.Execution.SetMaxHandAfterDraw(playerNo, maxHandAfterDrawCount));
            return executions;
        }
    }
}
