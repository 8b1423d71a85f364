/*
 * Queues a start effect with effect blinks and a Ymir message, then holds the shot until the
 * status decrease starts.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class YmirTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class YmirTriggerShot : TriggerShotBase
    {
        public YmirTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets)
            : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            // Uses EffectBlinkList rather than HitBlinkList for the targets.
            messages.Add(duration, new TriggerStartEffect { From = from, EffectBlinkList = targets, Trigger = trigger });
            messages.Add(duration, new YmirTriggerMessage { From = from, Trigger = trigger, Targets = targets });

            // The shot ends when the status decrease begins, read from the DecreseStatusStartTime
            // key.
            duration += timing["DecreseStatusStartTime"];
        }
    }
}
