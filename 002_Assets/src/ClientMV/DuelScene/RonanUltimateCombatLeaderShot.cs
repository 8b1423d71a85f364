/*
 * Ranged leader attack that plays a Start effect at Pivot at EffectStartTime. Its projectile fires
 * from Pivot, and the Hit prefab is queued at OnHitStart while Build creates the projectile.
 */
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class RonanUltimateCombatLeaderShot : RangeCombatShotBase
    {
        public RonanUltimateCombatLeaderShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], attacker, Prefab["Start"], Prefab["Pivot"]);
        }

        protected override void CreateProjectileMessage(float startTime)
        {
            TriggerMessage.FireCombatProjectile(messages, startTime, Attacker, Defender, Data.ProjectileData, Prefab["Pivot"]);
            TriggerMessage.PlayPrefab(messages, OnHitStart, Defender, Prefab["Hit"]);
        }
    }
}
