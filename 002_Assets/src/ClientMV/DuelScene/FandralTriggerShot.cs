/*
 * Queues a start effect that blinks targets through EffectBlinkList rather than HitBlinkList, plus
 * the Fandral message, both at the same time.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    //薩克斯：范德米
	public class FandralTriggerMessage : TriggerPresentationMessageBase
	{
	}
    /// <summary>
	/// 范德米 己方1名隨機區域士兵獲得1次反彈1點物理和情報傷害的能力(取反)。
	/// </summary>
	public class FandralTriggerShot : TriggerShotBase
	{
		public FandralTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			var misc = trigger.TriggerTiming;

			messages.Add(duration, (new TriggerStartEffect
			{
				From = from,
				EffectBlinkList = targets,
                Trigger = trigger
            }));

            messages.Add(duration, new FandralTriggerMessage
			{
				From = from,
				Trigger = trigger,
				Targets = targets
			});

			// The shot length grows only by IncreseStatusStartTime, with no extra padding.
			duration += misc["IncreseStatusStartTime"];
		}
	}
}
