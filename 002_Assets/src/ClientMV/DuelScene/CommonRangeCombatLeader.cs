/*
 * Ranged leader attack that adds an optional Start effect, delays the whole attack by
 * AttackStartTime, and plays a Hit prefab at the hit time. It can also add a muzzle flash when the
 * projectile fires.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class CommonRangeCombatLeader : RangeCombatShotBase
    {
        public CommonRangeCombatLeader(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
            : base(data, attacker, defender)
        {
            var prefab = data.Prefab;
            var timing = data.Timing;
            var trigger = prefab.GetOrDefault("StartPivot");

            if (prefab.ContainsKey("Start"))
            {
                TriggerMessage.PlayPrefabAt(messages, timing["EffectStartTime"], attacker, prefab["Start"], trigger);
            }

            // Setting this shifts OnHitStart, so the Hit prefab below lands at the delayed hit
            // time.
            AttackStartTime = timing.GetOrDefault("AttackStartTime");
            TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
        }

        protected override void CreateProjectileMessage(float startTime)
        {
            base.CreateProjectileMessage(startTime);

            if (Data.Prefab.ContainsKey("Muzzle"))
            {
                // When Muzzle is configured, Pivot must be too, since the dictionary indexer
                // throws for a missing key.
                TriggerMessage.PlayPrefabAt(messages, startTime, Attacker, Data.Prefab["Muzzle"], Data.Prefab["Pivot"]);
            }
        }
    }
}
