/*
 * Schedules a start effect that hit-blinks the targets and a trigger message with the same source
 * and targets, both at the current offset. The shot ends 0.1 after ThirdTargetStartTime.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class NovaRichardTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class NovaRichardTriggerShot : TriggerShotBase
    {
        public NovaRichardTriggerShot(
            TriggerPresentationData trigger,
            Slot from,
            List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            
            messages.Add(duration, new TriggerStartEffect
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
                HitBlinkList = targets // Slotのリスト
            });

            messages.Add(duration, new NovaRichardTriggerMessage
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
                Targets = targets // Slotのリスト
            });

            // The length ignores the target count: with ThirdTargetStartTime 1.2 the shot lasts
            // 1.3 whether there are one or five targets.
            duration += timing["ThirdTargetStartTime"] + 0.1f;
        }
    }
}
