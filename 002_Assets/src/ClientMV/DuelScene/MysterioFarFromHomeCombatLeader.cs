/*
 * Leader combat shot with two sides. At the hand pivot start time, left and right start prefabs
 * are queued on the attacker together with their pivot prefabs. At the fire start time, one
 * projectile is fired toward the defender for each pivot. The defender's hit prefab plays once the
 * projectile's duration has passed, and GetHitTiming reports that same moment.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class MysterioFarFromHomeCombatLeaderShot : SkillCombatShotBase
    {
        public MysterioFarFromHomeCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
            : base(data, attacker, defender)
        {
            var pivotStartTime = Data.Timing["HandPivotStart"];

            var leftPivotPrefab = Data.Prefab["LeftPivot"];
            var leftStart = Data.Prefab["LeftStart"];

            var rightPivotPrefab = Data.Prefab["RightPivot"];
            var rightStart = Data.Prefab["RightStart"];

            // Each side pairs a start prefab with its pivot prefab, and both sides share one start
            // time.
            TriggerMessage.PlayPrefabAt(this.messages, pivotStartTime, Attacker, leftStart, leftPivotPrefab);
            TriggerMessage.PlayPrefabAt(this.messages, pivotStartTime, Attacker, rightStart, rightPivotPrefab);

            var FireStartTime = this.Timing["FireStartTime"];
            // The same pivot prefabs given to PlayPrefabAt are passed here, which ties each
            // projectile to its side.
            TriggerMessage.FireCombatProjectile(this.messages, this.Timing["FireStartTime"], Attacker, Defender, this.Data.ProjectileData, leftPivotPrefab, null, null);
            TriggerMessage.FireCombatProjectile(this.messages, this.Timing["FireStartTime"], Attacker, Defender, this.Data.ProjectileData, rightPivotPrefab, null, null);

            // Worked example: firing at 0.8 with a projectile duration of 0.4 gives a hit at 1.2.
            var HitStartTime = FireStartTime + this.Data.ProjectileData.CurrentProjectileData.Duration;
            
            TriggerMessage.PlayPrefab(this.messages, HitStartTime, Defender, data.Prefab["Hit"]);
        }

        /// <summary>
        /// Uses the same sum as the hit prefab's start time.
        /// </summary>
        public override float GetHitTiming()
        {
            return Data.Timing["FireStartTime"] + this.Data.ProjectileData.CurrentProjectileData.Duration;
        }
    }
}
