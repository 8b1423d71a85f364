/*
 * Plays a start effect on the source with an effect blink on the targets, sends its message to
 * them, and lasts the trigger duration.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class IronManBlackGoldTriggerShot : TriggerShotBase
    {
        public IronManBlackGoldTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, EffectBlinkList = targets });
            messages.Add(duration, new IronManBlackGoldTriggerMessage { Trigger = trigger, Targets = targets, From = from });

            duration += trigger.Duration;
        }
    }
}
