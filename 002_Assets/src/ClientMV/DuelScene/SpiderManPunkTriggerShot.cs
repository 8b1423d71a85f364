/*
 * Plays a block-attack start effect and message from one slot over the trigger duration.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SpiderManPunkBlockAttackTriggerShot : TriggerShotBase
    {
        public SpiderManPunkBlockAttackTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            // Without a source slot, the first target is used, so targets must then be non-empty.
            if(from == null) from = targets[0];
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });
            messages.Add(duration, new SpiderManPunkBlockAttackTriggerMessage { Trigger = trigger, From = from });
            duration += trigger.Duration;
        }
    }
}
