/*
 * Starts target blinks and the trigger's own message together at the current duration, then
 * extends the shot by the trigger's duration so whatever follows begins after it.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class CorvusTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class CorvusTriggerShot : TriggerShotBase
    {
        public CorvusTriggerShot(
            TriggerPresentationData trigger,
            Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets,
            });
            messages.Add(duration, new CorvusTriggerMessage()
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
            });
            
            // Adds the trigger's full length, not a partial timing key.
            duration += trigger.Duration;
        }
    }
}
