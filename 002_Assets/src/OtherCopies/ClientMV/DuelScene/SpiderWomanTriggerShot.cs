/*
 * Plays a start effect on the source with a hit blink on the targets, sends its message, and lasts
 * the trigger duration.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SpiderWomanTriggerShot : TriggerShotBase
    {
        public SpiderWomanTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets }); 
            messages.Add(duration, new SpiderWomanTriggerMessage { Trigger = trigger, Targets = targets, From = from });

            duration += trigger.Duration;
        }
    }
}
