using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Schedules the start effect and the trigger message, with no targets, at the same offset. The
    /// duration then advances by the single TotalDuration value from the trigger timing.
    /// </summary>
    public class SurturTriggerShot : TriggerShotBase
    {
        public SurturTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger
            });
            messages.Add(duration, new SurturTriggerMessage
            {
                From = from,
                Trigger = trigger
            });
            duration += timing["TotalDuration"];
        }
    }
}
