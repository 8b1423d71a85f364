/*
 * Plays the damage part that follows the change-attack-hp part. All times are measured from the
 * change-attack-hp start, so this shot continues where the earlier one stopped.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class MentalSubjugationDamageTriggerMsg : TriggerPresentationMessageBase
    {
        /// <summary>
        /// Set to the change-attack-hp start time, which is the part of the trigger that has
        /// already played.
        /// </summary>
        public float FormerDuration;
    }

    public class MentalSubjugationDamageTriggerShot : TriggerShotBase
    {
        public MentalSubjugationDamageTriggerShot(
            TriggerPresentationData trigger,
            List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            float startTime = timing["ChangeAttackHpStartTime"];
            // With NextBlinkStartTime 1.5 and ChangeAttackHpStartTime 1.0, the blink is added at
            // 0.5, a fixed time that is not offset by duration.
            float nextBlinkTime = timing["NextBlinkStartTime"] - startTime;
            messages.Add(nextBlinkTime, new TriggerStartEffect()
            {
                HitBlinkList = targets,
                Trigger = trigger,
            });

            messages.Add(duration, new MentalSubjugationDamageTriggerMsg()
            {
                Targets = targets,
                Trigger = trigger,
                FormerDuration = startTime,
            });

            // Adds only the trigger time that remains, for example 3.0 minus 1.0 gives 2.0.
            duration += trigger.Duration - startTime;
        }
    }
}
