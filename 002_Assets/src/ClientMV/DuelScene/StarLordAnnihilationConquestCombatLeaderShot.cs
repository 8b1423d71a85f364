/*
 * Ranged leader attack that plays an optional Start effect, then fires one projectile per
 * ShootStartTime key, alternating left and right pivots. Each shot gets an optional muzzle flash,
 * and a Hit effect plays where each projectile lands.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class StarLordAnnihilationConquestCombatLeaderShot : RangeCombatShotBase
    {
        public StarLordAnnihilationConquestCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            if (Prefab.ContainsKey("Start"))
            {
                // duration is read during construction, before Build adds anything to it.
                TriggerMessage.PlayPrefab(messages, duration, attacker, Prefab["Start"]);
            }

            int count;
            // The loop stops at the first missing index, so the keys must be numbered from 0
            // without gaps.
            for (count = 0; Timing.ContainsKey("ShootStartTime" + count); ++count)
            {
                var startTime = Timing["ShootStartTime" + count];
                var pivot = count % 2 != 0 ? Prefab["RightPivot"] : Prefab["LeftPivot"];

                if (Prefab.ContainsKey("Muzzle"))
                {
                    TriggerMessage.PlayPrefabAt(messages, startTime, attacker, Prefab["Muzzle"], pivot);
                }
                TriggerMessage.FireCombatProjectile(messages, startTime, attacker, defender
                    , Data.ProjectileData, pivot, Prefab["HitPivot"], (startPos, endPos) =>
                    {
                        TriggerMessage.Module.PlayPrefabAt(defender, Prefab["Hit"], endPos);
                    });
            }
        }

        /// <summary>
        /// Empty, so Build adds no projectile beyond the volley.
        /// </summary>
        protected override void CreateProjectileMessage(float startTime) { }

        /// <summary>
        /// Hit timing follows the first projectile; for example, start 0.2 plus flight 0.5 gives
        /// 0.7.
        /// </summary>
        public override float GetHitTiming()
        {
            return Timing["ShootStartTime0"] + ProjectileDuration;
        }
    }
}
