/*
 * Queues a start effect with hit blinks and a Purple Man message, then holds the shot until the
 * value-change point.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class PurpleManTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class PurpleManTriggerShot : TriggerShotBase
    {
        public PurpleManTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets)
            : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets });
            messages.Add(duration, new PurpleManTriggerMessage { From = from, Targets = targets, Trigger = trigger });

            // The shot ends at ChangeValueStartTime, not at the full trigger duration.
            duration += timing["ChangeValueStartTime"];
        }
    }
}
