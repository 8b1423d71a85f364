/*
 * Schedules a self-buff trigger as two messages at the shot's current offset. One is a start
 * effect that blinks the targets as effect targets, and the other a buff message from the source
 * slot to the targets. The shot then lasts the trigger's duration longer.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class EnchantressAmoraSelfBuffShot : TriggerShotBase
    {
        public EnchantressAmoraSelfBuffShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
                EffectBlinkList = targets,
            });

            messages.Add(duration, new BuffTriggerMessage()
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
            });

            duration += trigger.Duration;
        }
    }
}
