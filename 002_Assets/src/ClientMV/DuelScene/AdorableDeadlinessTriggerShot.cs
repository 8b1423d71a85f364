/*
 * Schedules the presentation of a trigger that hits a set of slots around a center slot. Each step
 * is queued as a message keyed by its start time on the shot's timeline.
 */
using System.Collections.Generic;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    public class AdorableDeadlinessTriggerMessage : TriggerPresentationMessageBase
    {
        public Slot CenterSlot;
    }
    
    public class AdorableDeadlinessTriggerShot : ClientMV.Presentation.TriggerShotBase
    {
        public AdorableDeadlinessTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Slot centerSlot) :
            base(trigger)
        {
            // The source argument is null, so only the target slots blink. The custom message
            // below is queued at the same time, not after the blink.
            ClientMV.Presentation.TriggerMessage.PlayBlink
            (
                messages, duration, trigger, null, targets,
                ClientMV.Presentation.TargetBlinkType.Hit
            );

            messages.Add
            (
                duration,
                new AdorableDeadlinessTriggerMessage
                {
                    CenterSlot = centerSlot,
                    Targets = targets,
                    Trigger = trigger
                }
            );

            duration += trigger.Duration;
        }
    }
}
