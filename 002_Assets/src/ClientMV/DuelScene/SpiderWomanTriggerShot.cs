/*
 * Queues a start effect that hit-blinks the targets and a message with the source and targets,
 * both at the current time, then lengthens the shot by trigger.Duration.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Adds no fields; Trigger, Targets and From are filled by the shot.
    /// </summary>
    public class SpiderWomanTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class SpiderWomanTriggerShot : TriggerShotBase
    {
        public SpiderWomanTriggerShot(TriggerPresentationData trigger,
            Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets });

            messages.Add(duration, new SpiderWomanTriggerMessage { Trigger = trigger, Targets = targets, From = from});

            duration += trigger.Duration;
        }
    }
}
