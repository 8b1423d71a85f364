/*
 * Builds the Nova ranged leader shot. A start effect plays on the attacker at EffectStartTime, a
 * projectile message runs from the attacker slot to the defender's center at the given start time,
 * and a hit effect plays at HitStartTime.
 */
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class NovaCombatLeaderShot : RangeCombatShotBase
    {
        public NovaCombatLeaderShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            var timing = data.Timing;
            TriggerMessage.PlayPrefab(messages, timing["EffectStartTime"], attacker, data.Prefab["StartFire"]);
            // Added to the base value, so AttackStartTime acts as an offset; for example, a base
            // of 0.2 plus 0.3 gives 0.5.
            AttackStartTime += timing["AttackStartTime"];
            TriggerMessage.PlayPrefab(messages, timing["HitStartTime"], defender, data.Prefab["Hit"]);
        }

        protected override void CreateProjectileMessage(float startTime)
        {
            messages.Add(startTime, new CaptainMarvelCombatLeaderMessage
            {
                From = Attacker.GetSlot(),
                Data = Data,
                TargetPosition = Defender.GetCenterPosition(),
            });
        }

        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
