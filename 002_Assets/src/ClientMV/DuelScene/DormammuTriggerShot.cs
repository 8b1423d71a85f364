/*
 * Queues a start effect and a Dormammu message together, then holds the shot for the trigger's
 * duration.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class DormammuTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class DormammuTriggerShot : TriggerShotBase
    {
        public DormammuTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets)
            : base(trigger)
        {
            // Unlike most triggers here, no blink list is given, so the targets do not blink at
            // start.
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });
            messages.Add(duration, new DormammuTriggerMessage { Trigger = trigger, From = from, Targets = targets });

            // The length comes straight from the trigger data, whatever the target count.
            duration += trigger.Duration;
        }
    }
}
