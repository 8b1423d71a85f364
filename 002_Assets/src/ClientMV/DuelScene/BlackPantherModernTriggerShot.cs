/*
 * Presents a trigger that moves the source onto a first target through the combat shot base, while
 * every listed target blinks and receives a hit message. The constructor queues a start effect and
 * a start message, then advances to the attack start time. OnHitTiming queues the hit message at
 * whatever time it is given, and GetCombatPresentationData names the movement data by key.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel.Execution;
using ClientMV.Data;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class BlackPantherModernStartTriggerMessage : TriggerPresentationMessageBase {}

    public class BlackPantherModernTriggerMessage : TriggerPresentationMessageBase
    {
        public Slot FirstTarget;
    }

    public class BlackPantherModernTriggerShot : CombatTriggerShotBase
    {
        private Slot from;
        private Slot firstTarget;
        private TriggerPresentationData trigger;
        private List<Slot> targets;

        public BlackPantherModernTriggerShot(TriggerPresentationData trigger, Slot from, Slot firstTarget, List<Slot> targets) :
            base(trigger, from, new List<Slot>(){firstTarget}, false)
        {

            // Stored in fields because the two overrides below read these values instead of
            // constructor arguments.
            this.from = from;
            this.firstTarget = firstTarget;
            this.targets = targets;
            this.trigger = trigger;

            messages.Add
            (
                duration,
                new TriggerStartEffect
                {
                    Trigger = trigger,
                    HitBlinkList = targets
                }
            );

            messages.Add
            (
                duration,
                new BlackPantherModernStartTriggerMessage
                {
                    From = from,
                    Trigger = trigger,
                }
            );

            duration += trigger.TriggerTiming["AttackStartTime"];
        }

        protected override void OnHitTiming(float startTime, CombatTargetData defender)
        {
            // The defender argument is not read here. The message carries firstTarget and the
            // whole targets list.
            messages.Add
            (
                startTime,
                new BlackPantherModernTriggerMessage
                {
                    From = from,
                    Trigger = trigger,
                    FirstTarget = firstTarget,
                    Targets = targets
                }
            );
        }

        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData("Trigger_BlackPantherMoveToTarget");
        }
    }
}
