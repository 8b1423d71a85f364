using System.Collections.Generic;
using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Schedules the hit blink and the trigger message together. It then waits long enough for
    /// every staggered hit to play.
    /// </summary>
    public class SifTriggerShot : TriggerShotBase
    {
        public SifTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                HitBlinkList = targets,
                Trigger = trigger
            });
            messages.Add(duration, new SifTriggerMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets
            });
            // The staggered hits are spread over the wait. With a HitStartTime of 0.5, a HitDelay
            // of 0.2 and three targets, the shot adds 0.5 + 0.6 + 0.1 = 1.2.
            duration += timing["HitStartTime"] + (timing["HitDelay"] * targets.Count) + 0.1f;
        }
    }
}
