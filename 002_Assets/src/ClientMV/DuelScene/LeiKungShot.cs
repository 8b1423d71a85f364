/*
 * Starts three effects at the same moment: blinks on the targets, a groggy effect on the source,
 * and the trigger's message. It then lengthens the shot by the trigger's duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class LeiKungTriggerMessage : TriggerPresentationMessageBase
    {
    }
    public class LeiKungTriggerShot : TriggerShotBase
    {
        public LeiKungTriggerShot(
            TriggerPresentationData trigger, 
            Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration,new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets,
            });
            // The groggy effect takes only the source and the trigger and has no target list.
            messages.Add(duration, new TriggerGroggyEffect
            {
                From = from,
                Trigger = trigger
            });
            messages.Add(duration, new LeiKungTriggerMessage()
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
            });

            duration += trigger.Duration;
        }
    }
}
