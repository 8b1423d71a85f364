/*
 * Queues a start effect with no blink list and a message carrying the caller's card ids, both at
 * the current time. It then extends the shot by CardDiscardStartTime.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	//巫師：安墨拉
	public class EnchantressAmoraTriggerMessage: TriggerPresentationMessageBase
	{
		/// <summary>
		/// Taken directly from the constructor argument.
		/// </summary>
		public List<int> CardIDList;
    }
    /// <summary>
	/// 巫師：安墨拉 敵人棄一張牌
	/// </summary>
	public class EnchantressAmoraTriggerShot : TriggerShotBase
	{
		public EnchantressAmoraTriggerShot(TriggerPresentationData trigger, Slot from, List<int> cardIDList) : base(trigger)
		{
			var misc = trigger.TriggerTiming;

			messages.Add(duration, (new TriggerStartEffect
			{
				From = from,
				Trigger = trigger
			}));

			messages.Add(duration, new EnchantressAmoraTriggerMessage
			{
				From = from,
				Trigger = trigger,
			    CardIDList = cardIDList
			});

			duration += misc["CardDiscardStartTime"];
		}
	}
}
