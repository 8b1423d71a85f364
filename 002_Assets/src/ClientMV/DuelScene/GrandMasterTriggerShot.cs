/*
 * Blinks source and targets as hit and queues, at that same start time, a message with no fields
 * of its own, so its type alone identifies this trigger. The shot then lasts the trigger's
 * duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class GrandMasterTriggerMessage : TriggerPresentationMessageBase { }

    public class GrandMasterTriggerShot : TriggerShotBase
    {
        public GrandMasterTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : 
            base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);
            
            messages.Add
            (
                duration,
                new GrandMasterTriggerMessage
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
