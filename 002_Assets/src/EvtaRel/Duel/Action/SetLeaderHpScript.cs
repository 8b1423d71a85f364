/*
 * Sets one leader's HP to an exact value with a given damage number, passing both straight to a
 * SetLeaderHp execution. It runs only in a duel where debug actions are usable.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class SetLeaderHpScript : DuelActionBase
    {
        [JsonProperty] private readonly int hp;
        [JsonProperty] private readonly int damage;

        /// <summary>
        /// Neither value is checked or clamped; the HP may be above max HP or below zero.
        /// </summary>
        public SetLeaderHpScript(PlayerNo playerNo, int hp, int damage)
            : base(playerNo)
        {
            this.hp = hp;
            this.damage = damage;
        }

        // 피해 숫자 없이 hp 로 맞춘다 (디버그 메뉴)
        public SetLeaderHpScript(PlayerNo playerNo, int hp)
            : this(playerNo, hp, 0)
        {
        }

        /// <summary>
        /// Both constructors share this gate, so the shorter form is refused outside debug-enabled
        /// duels too.
        /// </summary>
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
