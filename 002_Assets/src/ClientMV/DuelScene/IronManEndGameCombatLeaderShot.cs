/*
 * Ranged leader attack that fires a timed volley of projectiles, each with a muzzle flash, in
 * place of the single base projectile.
 */
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class IronManEndGameCombatLeaderShot : RangeCombatShotBase
    {
        public IronManEndGameCombatLeaderShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            int count;
            // Counts up from ShootStartTime0 until a key is missing, so the data sets the volley
            // size. Even indices fire from LeftPivot and odd ones from RightPivot; three keys give
            // left, right, left.
            for (count = 0; Timing.ContainsKey("ShootStartTime" + count); ++count)
            {
                var startTime = Timing["ShootStartTime" + count];
                var pivot = count % 2 != 0 ? Prefab["RightPivot"] : Prefab["LeftPivot"];

                TriggerMessage.PlayPrefabAt(messages, startTime, attacker, Prefab["Muzzle"], pivot);
                TriggerMessage.FireCombatProjectile(messages, startTime, attacker, defender
                    , Data.ProjectileData, pivot, Prefab["HitPivot"], (startPos, endPos) =>
                    {
                        // Each projectile spawns the Hit effect at the position where it ends.
                        TriggerMessage.Module.PlayPrefabAt(defender, Prefab["Hit"], endPos);
                    });
            }
        }

        /// <summary>
        /// Empty, so Build's single projectile step adds nothing.
        /// </summary>
        protected override void CreateProjectileMessage(float startTime) { }

        /// <summary>
        /// Damage lands when the first projectile arrives; for example, start 0.4 plus flight 0.6
        /// gives 1.0.
        /// </summary>
        public override float GetHitTiming()
        {
            return Timing["ShootStartTime0"] + ProjectileDuration;
        }
    }
}
