/*
 * Turns damage immunity on or off for one leader through a single SetLeaderIgnoreDamage execution,
 * in a duel where debug actions are usable.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class SetLeaderIgnoreDamageScript : DuelActionBase
    {
        [JsonProperty] private readonly bool ignoreDamage;

        public SetLeaderIgnoreDamageScript(PlayerNo playerNo, bool ignoreDamage)
            : base(playerNo)
        {
            this.ignoreDamage = ignoreDamage;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>
            {
                new SetLeaderIgnoreDamage(playerNo, ignoreDamage)
            };
            return executions;
        }
    }
}
