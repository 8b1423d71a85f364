/*
 * Queues a start effect and a NightmareTriggerMessage with the targets, then holds the shot until
 * the resource-down point.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class NightmareTriggerShot : TriggerShotBase
    {
        public NightmareTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets)
            : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            // No blink list is given, so the targets are not blinked at the start.
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });
            messages.Add(duration, new NightmareTriggerMessage { From = from, Trigger = trigger, Targets = targets });
            // The shot ends at ResourceDownStartTime rather than at the full trigger duration.
            duration += timing["ResourceDownStartTime"];
        }
    }
}
