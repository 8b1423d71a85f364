/*
 * Sets one leader's maximum HP through a single SetLeaderMaxHp execution, in a duel where debug
 * actions are usable.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class SetLeaderMaxHpScript : DuelActionBase
    {
        [JsonProperty] private readonly int maxHp;

        public SetLeaderMaxHpScript(PlayerNo playerNo, int maxHp)
            : base(playerNo)
        {
            this.maxHp = maxHp;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>
            {
                new SetLeaderMaxHp(playerNo, maxHp)
            };
            return executions;
        }
    }
}
