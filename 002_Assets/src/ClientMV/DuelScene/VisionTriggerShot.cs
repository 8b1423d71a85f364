/*
 * Queues the trigger start effect and the vision message together at the current time and extends
 * the shot by a fixed 3.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class VisionTriggerShot : TriggerShotBase
    {
        public VisionTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) 
        {
        
            Dictionary<string, float> timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                HitBlinkList = targets,
                Trigger = trigger,
            });
            // Both messages share one timestamp, so the vision plays alongside the start effect,
            // not after it.
            messages.Add(duration, new VisionTriggerMessage()
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
            });
            
            duration += 3f;
        }
    }
}
