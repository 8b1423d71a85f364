/*
 * Schedules a thunder strike. The message is built first, with three sub-timings copied from the
 * trigger's timing table. It is then queued right after the start effect at the same offset. The
 * shot lasts the trigger's full Duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Sound;

namespace ClientMV.DuelScene
{
    public class ThorThunderMessage : TriggerPresentationMessageBase
    {
        /// <summary>
        /// These times are copied as given; the constructor does not add the current offset to
        /// them.
        /// </summary>
        public float ThorEffectStartTime;
        public float ThunderShootStartTime;
        public float HitEffectStartTime;
    }

    public class ThorTriggerShot : TriggerShotBase
    {
        public ThorTriggerShot(
            TriggerPresentationData trigger,
            Slot from,
            List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;

            var message = new ThorThunderMessage
            {
                From = from, // Slot型
                Targets = targets, // Slotのリスト
                Trigger = trigger, // TriggerPresentationData型
                ThorEffectStartTime = timing["ThorEffectStartTime"],
                ThunderShootStartTime = timing["ThunderShootStartTime"],
                HitEffectStartTime = timing["HitEffectStartTime"]
            };
            
            messages.Add(duration, new TriggerStartEffect
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
                HitBlinkList = targets, // Slotのリスト
            });

            // Both messages share one offset, and the start effect is added first.
            messages.Add(duration, message);
            duration += trigger.Duration;
        }
    }
}
