/*
 * Blinks the targets from the source, hands the rest of the visual to an
 * EbonyMawInfinityWarTriggerMessage at EffectStartTime, and lengthens the shot by the trigger's
 * duration.
 */
using System.Collections.Generic;
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel.Duel;
using Melvezo;

namespace ZenviRen.DuelScene
{
	public class EbonyMawInfinityWarTriggerShot : TriggerShotBase
	{
		public EbonyMawInfinityWarTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			TriggerMessage.PlayBlink(this.messages, this.duration, trigger, from, targets, TargetBlinkType.Hit, false);
			this.messages.Add(this.Timing["EffectStartTime"], new EbonyMawInfinityWarTriggerMessage
			{
				Trigger = trigger,
				From = from,
				Targets = targets
			});
			this.duration += (float)trigger.Duration;
		}
	}
}
