/*
 * Blinks the source and targets as hit at the current duration. It queues the trigger message at
 * EffectStartTime and extends the duration by the trigger's duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class EbonyMawInfinityWarTriggerMessage : TriggerPresentationMessageBase
	{
	}

	public class EbonyMawInfinityWarTriggerShot : TriggerShotBase
	{
		public EbonyMawInfinityWarTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);

			messages.Add(Timing["EffectStartTime"], new EbonyMawInfinityWarTriggerMessage { Trigger = trigger, From = from, Targets = targets });

			duration += trigger.Duration;
		}
	}
}
