/*
 * Queues a start effect with hit blinks on the targets and an Electro message at the same time,
 * then holds the shot for the trigger's duration.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class ElectroTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class ElectroTriggerShot :  TriggerShotBase
    {
        public ElectroTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, HitBlinkList = targets, Trigger = trigger });
            messages.Add(duration, new ElectroTriggerMessage { From = from, Targets = targets, Trigger = trigger });

            // No per-target timing is added; the number of targets does not change the shot
            // length.
            duration += trigger.Duration;
        }
    }
}
