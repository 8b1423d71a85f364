/*
 * Shows a beam trigger that blinks every target. The shot is lengthened by the trigger duration
 * plus one beam delay for each target.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class UltronStyleDistributedProcessingTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class UltronStyleDistributedProcessingTriggerShot : TriggerShotBase
    {
        public UltronStyleDistributedProcessingTriggerShot(
            TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                HitBlinkList = targets,
                Trigger = trigger,
            });
            messages.Add(duration, new UltronStyleDistributedProcessingTriggerMessage()
            {
                Trigger = trigger,
                Targets = targets,
            });

            // With duration 2.0, BeamDelay 0.3 and four targets this adds 2.0+1.2=3.2; with no
            // targets it adds the trigger duration alone.
            duration += trigger.Duration + targets.Count * trigger.TriggerTiming["BeamDelay"];
        }
    }
}
