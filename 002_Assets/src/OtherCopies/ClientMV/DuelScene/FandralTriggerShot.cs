using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Schedules an effect blink on the targets and the trigger message at the same offset. The
    /// duration then advances by IncreseStatusStartTime, the point the timing data gives for the
    /// status increase.
    /// </summary>
    public class FandralTriggerShot : TriggerShotBase
    {
        public FandralTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                EffectBlinkList = targets,
                Trigger = trigger
            });
            messages.Add(duration, new FandralTriggerMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets
            });
            duration += timing["IncreseStatusStartTime"];
        }
    }
}
