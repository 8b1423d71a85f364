/*
 * Schedules the VenomTentacle leader skill. A VenomTentacleCombatLeaderMessage runs from the
 * attacker slot to the defender's center at the current timeline end, and a hit effect plays on
 * the defender at HitStartTime, also the reported hit moment.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class VenomTentacleCombatLeaderMessage : PresentationMessageBase
    {
        public Slot From;
        public CombatPresentationData Data;
        public Vector3 TargetPosition;
    }
    
    public class VenomTentacleCombatLeaderShot : SkillCombatShotBase
    {
        public VenomTentacleCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            // Aims at the center position, unlike the shots here that use the target position.
            messages.Add(duration, new VenomTentacleCombatLeaderMessage
            {
                From = attacker.GetSlot(),
                Data = data,
                TargetPosition = defender.GetCenterPosition()
            });
            TriggerMessage.PlayPrefab(messages, Data.Timing["HitStartTime"], defender, data.Prefab["Hit"]);
        }
        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
