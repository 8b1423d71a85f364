/*
 * Three trigger shots. One plays a start effect and message from a source slot to its targets.
 * Another is a combat shot that moves toward one first target while blinking all targets, then
 * sends a hit message carrying the full list. The last centres its message on a given slot.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class BlackPantherManWithoutFearTriggerShot : TriggerShotBase
    {
        public BlackPantherManWithoutFearTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets } );
            messages.Add(duration, new BlackPantherManWithoutFearTriggerMessage { From = from, Trigger = trigger, Targets = targets });

            duration += trigger.Duration;
        }
    }

    public class BlackPantherModernTriggerShot : CombatTriggerShotBase
    {
        public BlackPantherModernTriggerShot(TriggerPresentationData trigger, Slot from, Slot firstTarget, List<Slot> targets)
            : base(trigger, from, new List<Slot> { firstTarget }, false)
        {
            // OnHitTiming reads these four values, so they must be stored here.
            this.from = from;
            this.firstTarget = firstTarget;
            this.targets = targets;
            this.trigger = trigger;

            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, HitBlinkList = targets } );
            messages.Add(duration, new BlackPantherModernStartTriggerMessage {From = from, Trigger = trigger});
            // This shot advances only to AttackStartTime, not by the whole trigger duration.
            duration += trigger.TriggerTiming["AttackStartTime"];
        }

        protected override void OnHitTiming(float startTime, CombatTargetData defender)
        {
            // The defender argument goes unused. At each hit time passed in, one message covering
            // every target is added.
            messages.Add(startTime, new BlackPantherModernTriggerMessage
            {
                From = from,
                Trigger = trigger,
                FirstTarget = firstTarget,
                Targets = targets
            });
        }

        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData("Trigger_BlackPantherMoveToTarget");
        }
    }
    
    public class KineticEnergyTriggerShot : TriggerShotBase
    {
        public KineticEnergyTriggerShot(TriggerPresentationData trigger, Slot centerSlot, List<Slot> targets)
        : base(trigger)
        {
            // The centre slot is sent as the source of the message.
            messages.Add(duration, new KineticEnergyTriggerMessage { Trigger = trigger, From = centerSlot, Targets = targets });
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, HitBlinkList = targets });
            duration += trigger.Duration;
        }
    }
}
