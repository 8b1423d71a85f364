/*
 * Ranged leader attack with hand and weapon start effects at EffectStartTime and a Hit prefab on
 * the defender at the hit time. The projectile is fired from WeaponPivot instead of the default
 * pivot.
 */
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class NicoMinoruCombatLeaderShot : RangeCombatShotBase
    {
        public NicoMinoruCombatLeaderShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
            : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], attacker, Prefab["HandStart"], Prefab["HandPivot"]);
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], attacker, Prefab["WeaponStart"], Prefab["WeaponPivot"]);
            // The base constructor has already computed OnHitStart, so the effect coincides with
            // the damage message.
            TriggerMessage.PlayPrefab(messages, OnHitStart, defender, Prefab["Hit"]);
        }

        protected override void CreateProjectileMessage(float startTime)
        {
            TriggerMessage.FireCombatProjectile(messages, startTime, Attacker, Defender, Data.ProjectileData, Prefab["WeaponPivot"]);
        }
    }
}
