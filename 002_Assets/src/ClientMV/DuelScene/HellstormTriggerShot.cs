/*
 * Queues a start effect with no blink list and a Hellstorm message with its targets, both at once.
 * It then adds HitStartTime plus 0.1.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class HellstormTriggerMessage : TriggerPresentationMessageBase
	{
	}
	public class HellstormTriggerShot : TriggerShotBase
	{
		public HellstormTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			var misc = trigger.TriggerTiming;

			messages.Add(duration, new TriggerStartEffect
			{
				From = from,
				Trigger = trigger
			});

			messages.Add(duration, new HellstormTriggerMessage
			{
				From = from,
				Trigger = trigger,
				Targets = targets
			});

			duration += misc["HitStartTime"] + 0.1f;
		}
	}
}
