/*
 * Queues two messages at the same start time for a trigger from one slot onto several. The first
 * is a generic start effect that blinks the targets. The second is a message subclass with no
 * fields of its own, so its type alone marks this trigger. The shot then grows by the trigger's
 * duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class BlackPantherManWithoutFearTriggerMessage : TriggerPresentationMessageBase { }

    public class BlackPantherManWithoutFearTriggerShot : TriggerShotBase
    {
        public BlackPantherManWithoutFearTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) :
            base(trigger)
        {
            messages.Add
            (
                duration,
                new TriggerStartEffect
                {
                    From = from,
                    Trigger = trigger,
                    HitBlinkList = targets
                }
            );

            messages.Add
            (
                duration,
                new BlackPantherManWithoutFearTriggerMessage
                {
                    From = from,
                    Trigger = trigger,
                    Targets = targets
                }
            );
            duration += trigger.Duration;
        }
    }
}
