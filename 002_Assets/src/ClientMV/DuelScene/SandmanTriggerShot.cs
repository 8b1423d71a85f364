/*
 * Queues a start effect with hit blinks and a Sandman message at the same time, then holds the
 * shot for the trigger's duration.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SandmanTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class SandmanTriggerShot : TriggerShotBase
    {
        public SandmanTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets });
            messages.Add(duration, new SandmanTriggerMessage { From = from, Targets = targets, Trigger = trigger });
            // The length comes directly from the trigger data.
            duration += trigger.Duration;
        }
    }
}
