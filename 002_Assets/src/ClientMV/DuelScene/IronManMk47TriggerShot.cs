/*
 * Blinks the source and targets as hit and queues the trigger message at the current duration. It
 * then extends the duration by the trigger's duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class IronManMk47SpiderManHomeComingMessage : TriggerPresentationMessageBase
	{
	}

	public class IronManMk47SpiderManHomeComingTriggerShot : TriggerShotBase
	{
		public IronManMk47SpiderManHomeComingTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);

			messages.Add(duration, new IronManMk47SpiderManHomeComingMessage { From = from, Trigger = trigger, Targets = targets });

			duration += trigger.Duration;
		}
	}
}
