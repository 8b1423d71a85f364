using System.Collections.Generic;
using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Schedules a hit blink on the targets alongside the trigger's message at the same offset. The
    /// shot then lasts ShakeStartTime plus 0.1 more, so a ShakeStartTime of 0.5 yields 0.6.
    /// </summary>
    public class DoctorVoodooJerichoDrummTriggerShot : TriggerShotBase
    {
        public DoctorVoodooJerichoDrummTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                HitBlinkList = targets,
                Trigger = trigger
            });
            messages.Add(duration, new DoctorVoodooJerichoDrummTriggerMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets
            });
            duration += timing["ShakeStartTime"] + 0.1f;
        }
    }
}
