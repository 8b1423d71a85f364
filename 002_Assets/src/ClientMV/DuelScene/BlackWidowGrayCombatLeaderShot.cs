/*
 * Schedules a two-shot leader attack as a skill shot. At ShootStartTime0 a muzzle flash plays at
 * the attacker's LeftPivot while a hit effect plays at the defender's HitPivot, and the same pair
 * repeats at ShootStartTime1 from RightPivot.
 */
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class BlackWidowGrayCombatLeaderShot : SkillCombatShotBase
    {
        public BlackWidowGrayCombatLeaderShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefabAt(messages, Timing["ShootStartTime0"], attacker, Prefab["Muzzle"], Prefab["LeftPivot"]);
            TriggerMessage.PlayPrefabAt(messages, Timing["ShootStartTime0"], defender, Prefab["Hit"], Prefab["HitPivot"]);

            TriggerMessage.PlayPrefabAt(messages, Timing["ShootStartTime1"], attacker, Prefab["Muzzle"], Prefab["RightPivot"]);
            TriggerMessage.PlayPrefabAt(messages, Timing["ShootStartTime1"], defender, Prefab["Hit"], Prefab["HitPivot"]);
        }

        /// <summary>
        /// The damage notification is timed by HitStartTime alone, separate from the two shot
        /// times.
        /// </summary>
        public override float GetHitTiming()
        {
            return Timing["HitStartTime"];
        }
    }
}
