/*
 * Schedules an Ultron skill. An UltronCombatMessage runs from the attacker slot to the defender's
 * center at ShootStartTime, and a hit effect plays on the defender at HitStartTime, which is also
 * the reported hit moment.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class UltronCombatMessage : PresentationMessageBase
    {
        public Slot From;
        public CombatPresentationData Data;
        public Vector3 TargetPosition;
    }

    public class UltronCombatShot : SkillCombatShotBase
    {
        public UltronCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            // Keyed at a configured time rather than at the current timeline end.
            messages.Add(data.Timing["ShootStartTime"], new UltronCombatMessage
            {
                From = attacker.GetSlot(),
                TargetPosition = defender.GetCenterPosition(),
                Data = data,
            });
            
            TriggerMessage.PlayPrefab(messages, data.Timing["HitStartTime"], defender, data.Prefab["Hit"]);
        }
        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
