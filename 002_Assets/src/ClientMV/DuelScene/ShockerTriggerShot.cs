/*
 * Queues a start effect with hit blinks and a Shocker message, then holds the shot until shortly
 * after the hit starts.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class ShockerTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class ShockerTriggerShot : TriggerShotBase
    {
        public ShockerTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets)
            : base(trigger)
        { 
            var message = new ShockerTriggerMessage { From = from, Targets = targets, Trigger = trigger };

            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets });
            messages.Add(duration, message);

            // message.Trigger is the same trigger passed in; with HitStartTime 0.6, the shot is
            // extended by 1.1.
            duration += message.Trigger.TriggerTiming["HitStartTime"] + 0.5f;
        }
    }
}
