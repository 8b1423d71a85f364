/*
 * Schedules the MoonGirl leader skill. A MoonGirlCombatLeaderMessage aimed at the defender's
 * target point starts at the current timeline end, and a hit effect plays on the defender at
 * HitStartTime, which is also the reported hit moment.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class MoonGirlCombatLeaderMessage : PresentationMessageBase
    {
        public Slot From;
        public CombatPresentationData Data;
        public Vector3 TargetPosition;
    }

    public class MoonGirlCombatLeaderShot : SkillCombatShotBase
    {
        public MoonGirlCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            var timing = data.Timing;
            // Keyed at duration, which is the timeline end the base constructor left.
            messages.Add(duration, new MoonGirlCombatLeaderMessage
            {
                From = attacker.GetSlot(),
                TargetPosition = defender.GetTargetPosition(),
                Data = data
            });
            
            TriggerMessage.PlayPrefab(messages, timing["HitStartTime"], defender, data.Prefab["Hit"]);
        }

        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
