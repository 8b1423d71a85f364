using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class SetLeaderHpScript : DuelActionBase
    {
        [JsonProperty] private readonly int hp;
        [JsonProperty] private readonly int damage;

        public SetLeaderHpScript(PlayerNo playerNo, int hp, int damage)
            : base(playerNo)
        {
            this.hp = hp;
            this.damage = damage;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>
            {
                new SetLeaderHp(playerNo, hp, damage)
            };
            return executions;
        }
    }
}
