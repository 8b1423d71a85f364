/*
 * Schedules Black Widow's end-game leader shot on top of the base skill shot. Muzzle and hit
 * effects both start at ShootStartTime, while GetHitTiming reports the separate HitStartTime
 * value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Melvezo;
using ClientMV;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class BlackWidowEndGameCombatLeader : SkillCombatShotBase
    {
        public BlackWidowEndGameCombatLeader(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefabAt(messages, Timing["ShootStartTime"], attacker, Prefab["Muzzle"], Prefab["Pivot"]);
            // The hit effect shares ShootStartTime with the muzzle, so it does not wait for
            // HitStartTime.
            TriggerMessage.PlayPrefabAt(messages, Timing["ShootStartTime"], defender, Prefab["Hit"], Prefab["HitPivot"]);
        }

        public override float GetHitTiming()
        {
            return Timing["HitStartTime"];
        }
    }
}
