/*
 * Sends a start effect that blinks the targets and a SpiderManHomemaidSuitTriggerMessage, both at
 * the current duration. It then sets the shot's length from phase timings read from the trigger's
 * timing table.
 */
using System.Collections.Generic;
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel.Duel;
using Melvezo;
using UnityEngine;

namespace ZenviRen.DuelScene
{
    public class SpiderManHomemaidSuitTriggerShot : TriggerShotBase
    {
		public SpiderManHomemaidSuitTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            this.messages.Add(this.duration, new TriggerStartEffect
            {
                From = from,
                HitBlinkList = targets,
                Trigger = trigger
            });
            this.messages.Add(this.duration, new SpiderManHomemaidSuitTriggerMessage()
            {
                From = from,
                Trigger = trigger,
                Targets = targets
            });
            // The length adds each phase in turn: emit, pivot move and hold, then rise, hold and
            // drop, then the hit and the joint rise, plus a 0.2 pad.
            this.duration += timing["MovePivotEmitStartTime"] + timing["MovePivotDuration"] + timing["MovePivotHoldDuration"];
            this.duration += timing["PivotMoveUpDuration"] + timing["PivotHoldDuration"] + timing["PivotMoveDownDuration"];
            this.duration += timing["HitDuration"] + timing["MoveUpTogetherDuration"];
            this.duration += 0.2f;
        }
    }
}
