/*
 * Queues the start effect, with every target blinking as hit, and a BlackBolt message at the same
 * moment. It then lengthens the shot by HitStartTime plus 0.1.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class BlackBoltTriggerMessage : TriggerPresentationMessageBase
	{
	}
    public class BlackBoltTriggerShot : TriggerShotBase
	{
		public BlackBoltTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			var misc = trigger.TriggerTiming;

			messages.Add(duration, (new TriggerStartEffect
			{
				From = from,
				HitBlinkList = targets,
				Trigger = trigger
			}));

			messages.Add(duration, new BlackBoltTriggerMessage
			{
				From = from,
				Trigger = trigger,
				Targets = targets
			});

			duration += misc["HitStartTime"] + 0.1f;
		}
	}
}
