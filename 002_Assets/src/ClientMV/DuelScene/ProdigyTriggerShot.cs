/*
 * Moves the source toward each target in combat style. The constructor blinks both sides and moves
 * the cursor to MoveStartTime, and the base class drives the move with the
 * Trigger_ProdigyMoveToTarget data. At each hit the source and the defender shake with the same
 * settings while a Scan plays on the source.
 */
using System.Collections.Generic;
using ClientMV.Domain;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class ProdigyTriggerShot : CombatTriggerShotBase
    {
        public ProdigyTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger, from, targets, false)
        {
            UseStartBlink = false;

            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);
            duration += Timing["MoveStartTime"];
        }

        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData(@"Trigger_ProdigyMoveToTarget");
        }

        protected override void OnHitTiming(float startTime, CombatTargetData defender)
        {
            var to = defender.GetSlot();

            // All three shake settings come from Timing, so the same values apply to the source
            // shake and the target shake.
            var shakeDuration = Timing["ShakeDuration"];
            var shakeStrength = Timing["ShakeStrength"];
            var shakeVibrato = Timing["ShakeVibrato"];

            TriggerMessage.PlayShake(messages, startTime, From, shakeDuration, shakeStrength, shakeVibrato);
            TriggerMessage.PlayPrefab(messages, startTime, From, Prefab["Scan"]);
            TriggerMessage.PlayShake(messages, startTime, to, shakeDuration, shakeStrength, shakeVibrato);
        }

        public override float Build()
        {
            base.Build();

            // The base result is ignored, so the shot reports the trigger's configured duration
            // however long the move runs.
            return Trigger.Duration;
        }
    }
}
