/*
 * Queues a trigger start effect and a BlackWidowDiscardTriggerMessage for the given hand card IDs,
 * both at the shot's current duration, then extends the duration by DiscardEndDuration.
 */
using System.Collections.Generic;
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel.Duel;
using Melvezo;

namespace ZenviRen.DuelScene
{
    public class BlackWidowEndGameDiscardHandCardTriggerShot : TriggerShotBase
    {
		public BlackWidowEndGameDiscardHandCardTriggerShot(TriggerPresentationData trigger, Slot from, List<int> cardIDList) : base(trigger)
        {
            this.messages.Add(this.duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger
            });
            this.messages.Add(this.duration, new BlackWidowDiscardTriggerMessage
            {
                From = from,
                Trigger = trigger,
                CardIDList = cardIDList
            });
            // Both messages start together, so the shot's added length is set only by
            // DiscardEndDuration.
            this.duration += trigger.TriggerTiming["DiscardEndDuration"];
        }
    }
}
