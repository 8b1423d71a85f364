/*
 * Schedules a stat-boost trigger that involves only its source slot. A start effect and the frenzy
 * message are both placed at the current offset, with no target list. The shot ends at
 * IncreseStatusStartTime rather than at the trigger's full length.
 */
using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Sound;

namespace ClientMV.DuelScene
{
    public class DraxFranzyTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class DraxArtherTriggerShot : TriggerShotBase
    {
        public DraxArtherTriggerShot(
            TriggerPresentationData trigger,
            Slot from) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            
            messages.Add(duration, new TriggerStartEffect
            {
                From = from, // Slot型
                Trigger = trigger // TriggerPresentationData型
            });

            messages.Add(duration, new DraxFranzyTriggerMessage
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
            });

            duration += timing["IncreseStatusStartTime"];
        }
    }
}
