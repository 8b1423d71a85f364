/*
 * Queues a start effect with hit blinks and a Thanos message, then sizes the shot from a start
 * time, a per-target stagger and one effect duration.
 */
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class ThanosTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class ThanosTriggerShot : TriggerShotBase
    {
        public ThanosTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, HitBlinkList = targets, Trigger = trigger });
            var thanosMessage = new ThanosTriggerMessage { From = from, Trigger = trigger, Targets = targets };
            messages.Add(duration, thanosMessage);

            // With EachEffectStartTime 0.3, EachEffectDelay 0.15, EachEffectDuration 0.8 and four
            // targets, this adds 0.3 + 0.45 + 0.8 = 1.55; Mathf.Max stops an empty list from
            // giving a negative stagger.
            duration += trigger.TriggerTiming["EachEffectStartTime"] + trigger.TriggerTiming["EachEffectDelay"] * Mathf.Max(0, targets.Count - 1) + trigger.TriggerTiming["EachEffectDuration"];
        }
    }
}
