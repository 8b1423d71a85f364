/*
 * Heals one leader by a fixed amount, capped at max HP, through a SetLeaderHp execution marked as
 * a recovery effect. It runs only in a duel where debug actions are usable.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class SetLeaderHpRecoverScript : DuelActionBase
    {
        [JsonProperty] private readonly int recoverHp;

        public SetLeaderHpRecoverScript(PlayerNo playerNo, int recoverHp)
            : base(playerNo)
        {
            this.recoverHp = recoverHp;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var player = duel.GetPlayer(playerNo);
            // With HP 20, max HP 30 and a heal of 15, HP becomes 30 instead of 35.
            var hp = Math.Min(player.HP + recoverHp, player.MaxHp);
            // This holds the amount actually healed after the cap, so the same example reports 10,
            // not 15.
            var damage = hp - player.HP;
            var executions = new List<IExecution>
            {
                new SetLeaderHp(playerNo, hp, damage, true, isRecoveryEffect: true)
            };
            return executions;
        }
    }
}
