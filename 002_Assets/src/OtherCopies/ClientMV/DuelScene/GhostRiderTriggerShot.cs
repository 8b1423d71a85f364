using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Schedules the hit blink and a message that also carries the origin slot and the reverse
    /// flag; reverse defaults to false. The duration then advances by HitStartTime and, after that,
    /// by LastHitAfterDelay.
    /// </summary>
    public class GhostRiderTriggerShot : TriggerShotBase
    {
        public GhostRiderTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, Slot originSlot, bool reverse = false) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets
            });
            messages.Add(duration, new GhostRiderTriggerMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
                OriginSlot = originSlot,
                Reverse = reverse
            });
            duration += timing["HitStartTime"];
            duration += timing["LastHitAfterDelay"];
        }
    }
}
