/*
 * Schedules Captain America's thunder attack from the presentation data's Timing and Prefab
 * tables. A start effect plays at the attacker, then a shot effect is stretched from the
 * attacker's pivot to the defender's center, and finally the hit effect plays on the defender at
 * HitStartTime, the same value GetHitTiming reports.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Melvezo;
using ClientMV;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class CaptainAmericaThunderCombat : SkillCombatShotBase
    {
        public CaptainAmericaThunderCombat(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], attacker, Prefab["Start"], Prefab["Pivot"]);
            TriggerMessage.PlayPrefabAt(messages, Timing["ShootStartTime"], attacker, Prefab["Shoot"], Prefab["Pivot"], (obj) =>
            {
                var start = obj.transform.position;
                // The end point is read when the effect spawns, so it tracks the defender's
                // position at that moment.
                var end = defender.GetCenterPosition();
                
                EffectLengthHelper.Process(obj, start, end);
                
                obj.transform.LookAt(end);
                // Forcing X after LookAt replaces the pitch LookAt computed while keeping its
                // other two angles.
                obj.transform.localEulerAngles = obj.transform.localEulerAngles.OverrideX(90);
            });
            TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], defender, Prefab["Hit"]);
        }

        public override float GetHitTiming()
        {
            return Timing["HitStartTime"];
        }
    }
}
