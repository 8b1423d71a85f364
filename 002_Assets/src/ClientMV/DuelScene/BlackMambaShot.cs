/*
 * Schedules a start effect that blinks the hit targets and the trigger's own message, both at the
 * current duration, then advances duration by the trigger's length so later shots wait for it.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class BlackMambaTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class BlackMambaTriggerShot : TriggerShotBase
    {
        public BlackMambaTriggerShot(
            TriggerPresentationData trigger,
            Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets,
            });
            messages.Add(duration, new BlackMambaTriggerMessage
            {
                From = from,
                Targets = targets,
                Trigger = trigger,
            });

            // Any shot appended after this one starts once the full trigger time has passed.
            duration += trigger.Duration;
        }
    }
}
