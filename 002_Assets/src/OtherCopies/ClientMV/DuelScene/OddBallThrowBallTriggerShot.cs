/*
 * Blinks the source and targets, schedules an OddBallThrowBallTriggerMessage at the current time
 * carrying the source, the targets list and the trigger, then extends the shot by the trigger's
 * duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class OddBallThrowBallTriggerShot : TriggerShotBase
    {
        public OddBallThrowBallTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets);

            messages.Add(duration, new OddBallThrowBallTriggerMessage()
            {
                From = from,
                Targets = targets,
                Trigger = trigger,
            });

            duration += trigger.Duration;
        }
    }
}
