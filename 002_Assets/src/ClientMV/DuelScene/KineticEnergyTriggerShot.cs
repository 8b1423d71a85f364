/*
 * Queues two messages at the same start time. The first names the center slot as its source
 * together with the targets; the second is a start effect that blinks the targets. The start
 * effect has no source set, so only the targets are listed for blinking.
 */
using System.Collections.Generic;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    public class KineticEnergyTriggerMessage : TriggerPresentationMessageBase { }

    public class KineticEnergyTriggerShot : ClientMV.Presentation.TriggerShotBase
    {
        public KineticEnergyTriggerShot(TriggerPresentationData trigger, Slot centerSlot, List<Slot> targets) :
            base(trigger)
        {
            messages.Add
            (
                duration,
                new KineticEnergyTriggerMessage
                {
                    Trigger = trigger,

                    From = centerSlot,
                    Targets = targets
                }
            );

            messages.Add
            (
                duration,
                new TriggerStartEffect
                {
                    Trigger = trigger,
                    HitBlinkList = targets
                }
            );

            duration += trigger.Duration;
        }
    }
}
