/*
 * Shows the drain trigger by starting blinks on the hit targets and the trigger's own message at
 * the same moment. It then lengthens the shot by the trigger's duration so that following shots
 * wait for it.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class CarnageDrainHpsTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class CarnageDrainHpsTriggerShot : TriggerShotBase
    {
        public CarnageDrainHpsTriggerShot(
            TriggerPresentationData trigger,
            Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                HitBlinkList = targets,
                Trigger = trigger,
            });
            // Uses the same source and targets as the start effect above.
            messages.Add(duration, new CarnageDrainHpsTriggerMessage()
            {
                From = from,
                Targets = targets,
                Trigger = trigger,
            });

            duration += trigger.Duration;
        }
    }
}
