/*
 * Melee shot that plays "Start" and a shake on the attacker slot at EffectStartTime, then a
 * "Speedline" effect turned from attacker to defender at SpeedlineStartTime. At OnHitStart it
 * queues both a HulkCombatOnHitMessage and the "Hit" prefab on the defender.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class HulkCombatOnHitMessage : PresentationMessageBase
    {
        public Slot From;
        public Vector3 TargetPosition;
        public CombatPresentationData Data;
    }

    public class HulkCombatShot : MeleeCombatShotBase
    {
        public HulkCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
            : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], attacker, Prefab["Start"]);
            // Shake duration, strength and vibrato are all read from the timing table, so each key
            // must exist there.
            TriggerMessage.PlayShake(messages, Timing["EffectStartTime"], attacker.GetSlot(), Timing["ShakeDuration"], Timing["ShakeStrength"], Timing["ShakeVibrato"]);

            TriggerMessage.PlayPrefab(messages, Timing["SpeedlineStartTime"], attacker, Prefab["Speedline"], obj =>
            {
                Vector3 from = attacker.GetSlot().transform.position;
                Vector3 to = defender.GetTargetPosition();
                EffectRotationHelper.Process(obj, from, to);
            });

            // Assigned, not added, so any inherited AttackStartTime value is replaced.
            AttackStartTime = data.Timing["AttackStartTime"];

            messages.Add(OnHitStart, new HulkCombatOnHitMessage
            {
                From = attacker.GetSlot(),
                TargetPosition = defender.GetTargetPosition(),
                Data = data
            });

            TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
        }
    }
}
