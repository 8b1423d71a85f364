/*
 * Wraps a single SetLeaderHideHp execution that hides or shows the HP of one leader, but only in a
 * duel where debug actions are usable.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class SetLeaderHideHpScript : DuelActionBase
    {
        [JsonProperty] private readonly bool active;

        public SetLeaderHideHpScript(PlayerNo playerNo, bool active)
            : base(playerNo)
        {
            this.active = active;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>
            {
                new SetLeaderHideHp(playerNo, active)
            };
            return executions;
        }
    }
}
