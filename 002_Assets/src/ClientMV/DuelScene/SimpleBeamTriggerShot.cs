/*
 * Queues a trigger start effect at the current time and the beam message 0.6 later, extending the
 * shot by 0.9 in all.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SimpleBeamTriggerShot : TriggerShotBase
    {
        public SimpleBeamTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) 
        {
            // Trigger is left null for the start effect, while the beam message below carries it.
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                HitBlinkList = targets,
                Trigger = null,
            });
            duration += 0.6f;
            
            messages.Add(duration, new SimpleBeamTriggerMessage()
            {
                From = from,
                Targets = targets,
                Trigger = trigger
            });
            duration += 0.3f;

            
        }
    }
}
