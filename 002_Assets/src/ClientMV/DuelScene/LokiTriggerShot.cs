/*
 * Schedules a trigger that effect-blinks its targets rather than hit-blinking them. It sends the
 * trigger message with the same source and targets. The shot ends at ChangeUIStartTime instead of
 * the trigger's full length.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class LokiTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class LokiTriggerShot : TriggerShotBase
    {
        public LokiTriggerShot(
            TriggerPresentationData trigger,
            Slot from,
            List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            
            messages.Add(duration, new TriggerStartEffect
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
                EffectBlinkList = targets // Slotのリスト
            });

            messages.Add(duration, new LokiTriggerMessage
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
                Targets = targets // Slotのリスト
            });

            duration += timing["ChangeUIStartTime"];
        }
    }
}
