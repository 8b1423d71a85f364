/*
 * Lowers one leader's HP by a fixed amount through a SetLeaderHp execution, but only in a duel
 * where debug actions are usable.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class SetLeaderHpDamageScript : DuelActionBase
    {
        [JsonProperty] private readonly int damage;
        
        public SetLeaderHpDamageScript(PlayerNo playerNo, int damage)
            : base(playerNo)
        {
            this.damage = damage;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var player = duel.GetPlayer(playerNo);
            // The new HP is not clamped here. With HP 30, a damage of 12 gives 18 and a damage of
            // 40 gives -10.
            var hp = player.HP - damage;
            var executions = new List<IExecution>
            {
                new SetLeaderHp(playerNo, hp, damage)
            };
            return executions;
        }
    }
}
