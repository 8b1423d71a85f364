/*
 * Plays the first part of a mental subjugation trigger. Target blinks and the trigger message
 * start together, and the shot ends at the change-attack-hp start time rather than after the full
 * trigger duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class MentalSubjugationChangeAttackHpTriggerMsg : TriggerPresentationMessageBase
    {
    }

    public class MentalSubjugationChangeAttackHpTriggerShot : TriggerShotBase
    {
        public MentalSubjugationChangeAttackHpTriggerShot(
            TriggerPresentationData trigger,
            List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                HitBlinkList = targets,
                Trigger = trigger,
            });

            messages.Add(duration, new MentalSubjugationChangeAttackHpTriggerMsg()
            {
                Targets = targets,
                Trigger = trigger,
            });

            // The damage shot begins its own timing from this same key, so the two parts join end
            // to end.
            duration += trigger.TriggerTiming["ChangeAttackHpStartTime"];
        }
    }
}
