/*
 * Queues a start effect with hit blinks and a Typhoid Mary message, adding a groggy effect first
 * when the trigger type is KnockOut. The shot is held for the trigger's duration.
 */
using EvtaRel.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class TyphoidMaryTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class TyphoidMaryTriggerShot : TriggerShotBase
    {
        public TyphoidMaryTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets, TriggerType type)
            : base(trigger)
        {
            // Only the KnockOut type adds the groggy effect; it shares the same time key as the
            // other messages.
            if (type == TriggerType.KnockOut)
            {
                messages.Add(duration, new TriggerGroggyEffect { From = from, Trigger = trigger });
            }
            var timings = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets });
            messages.Add(duration, new TyphoidMaryTriggerMessage { From = from, Targets = targets, Trigger = trigger });
            // The length does not depend on the trigger type or the target count.
            duration += trigger.Duration;
        }
    }
}
