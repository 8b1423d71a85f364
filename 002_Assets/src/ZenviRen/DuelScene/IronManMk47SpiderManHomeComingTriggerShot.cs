/*
 * Blinks the targets from the source and, at the same moment, sends an
 * IronManMk47SpiderManHomeComingMessage with the source, trigger and targets. The shot then lasts
 * the trigger's duration.
 */
using System.Collections.Generic;
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel.Duel;
using Melvezo;

namespace ZenviRen.DuelScene
{
    public class IronManMk47SpiderManHomeComingTriggerShot : TriggerShotBase
    {
		public IronManMk47SpiderManHomeComingTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(this.messages, this.duration, trigger, from, targets, TargetBlinkType.Hit, false);
            this.messages.Add(this.duration, new IronManMk47SpiderManHomeComingMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets
            });
            this.duration += (float)trigger.Duration;
        }
    }
}
