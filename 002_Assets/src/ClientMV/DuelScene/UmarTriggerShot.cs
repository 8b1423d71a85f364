/*
 * Queues the start effect, with targets blinking as hit, and the Umar message together. The shot
 * then spans a delay for each target after the first.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    //巫師：阿瑪
	public class UmarTriggerMessage : TriggerPresentationMessageBase
	{
	}
    /// <summary>
	/// 阿瑪 對選定區域敵方士兵造成1點傷害，並使選定區域敵方士兵無法移動和打出物資(取反)。
	/// </summary>
	public class UmarTriggerShot : TriggerShotBase
	{
		public UmarTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			var misc = trigger.TriggerTiming;

			messages.Add(duration, (new TriggerStartEffect
			{
				From = from,
				HitBlinkList = targets,
				Trigger = trigger
			}));

			messages.Add(duration, new UmarTriggerMessage
			{
				From = from,
				Trigger = trigger,
				Targets = targets
			});

			// With HitStartTime 0.3, EachTargetDelay 0.2 and three targets, 0.3 + 0.4 + 0.1 = 0.8.
			// With zero targets one delay is subtracted: 0.3 - 0.2 + 0.1 = 0.2.
			duration += misc["HitStartTime"] + misc["EachTargetDelay"] * (targets.Count -1) + 0.1f;
		}
	}
}
