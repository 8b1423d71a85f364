/*
 * Sets one leader's HP to a percentage of its current HP, in a duel where debug actions are
 * usable. It queues a named damage presentation before the HP change.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class SetLeaderHpPercentScript : DuelActionBase
    {
        [JsonProperty] private readonly float percent;
        [JsonProperty] private readonly string presentationName;

        /// <summary>
        /// The presentation name defaults to "Nightmare" when none is given.
        /// </summary>
        public SetLeaderHpPercentScript(PlayerNo playerNo, float percent, string presentationName = "Nightmare")
            : base(playerNo)
        {
            this.percent = percent;
            this.presentationName = presentationName;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var player = duel.GetPlayer(playerNo);
            // The cast truncates. With HP 30 and percent 50, HP becomes 15. With percent 33, 9.9
            // becomes 9.
            var hp = (int)(player.HP * percent * 0.01f);
            // Math.Abs keeps the damage number positive. Percent 33 on HP 30 gives 21, and percent
            // 150 gives HP 45 and damage 15.
            var damage = Math.Abs(player.HP - hp);
            var executions = new List<IExecution>
            {
                new LeaderDamagedPresentation(playerNo, presentationName),
                new SetLeaderHp(playerNo, hp, damage)
            };
            return executions;
        }
    }
}
