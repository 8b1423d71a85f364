using EvtaRel.Data;
using ClientMV.Data;
using System.Collections.Generic;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// Starts the trigger effect without any blink list and schedules a message carrying the card
	/// ID list. The duration only advances to CardDiscardStartTime, so later shots can begin before
	/// the discard finishes.
	/// </summary>
	public class EnchantressAmoraTriggerShot : TriggerShotBase
	{
        public EnchantressAmoraTriggerShot(TriggerPresentationData trigger, Slot from, List<int> cardIDList) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger
            });
            messages.Add(duration, new EnchantressAmoraTriggerMessage
            {
                From = from,
                Trigger = trigger,
                CardIDList = cardIDList
            });
            duration += timing["CardDiscardStartTime"];
        }
    }
}
