using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Schedules a start effect that sets only From, followed by a message aimed at leaders rather
    /// than slots. The duration advances by LeaderHitStartTime.
    /// </summary>
    public class HelaTriggerShot : TriggerShotBase
    {
        public HelaTriggerShot(TriggerPresentationData trigger, Slot from, List<Leader> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from
            });

            messages.Add(duration, new HelaTriggerMessage
            {
                From = from,
                Trigger = trigger,
                LeaderTargets = targets
            });
            duration += trigger.TriggerTiming["LeaderHitStartTime"];
        }
    }
}
