/*
 * Queues a start effect that hit-blinks the targets and a PumpkinBombDeliveryTriggerMessage, then
 * sizes the shot with one bomb delay per target.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
	public class PumpkinBombDeliveryTriggerMessage : TriggerPresentationMessageBase
	{
		
	}
	
	public class PumpkinBombDeliveryTriggerShot : TriggerShotBase
	{
		public PumpkinBombDeliveryTriggerShot(TriggerPresentationData trigger, List<Slot> targets)
      : base(trigger)
		{
			var timing = trigger.TriggerTiming;

			messages.Add(duration, new TriggerStartEffect
			{
				HitBlinkList = targets,
				Trigger = trigger
			});

			messages.Add(duration, new PumpkinBombDeliveryTriggerMessage
			{
				Trigger = trigger,
				Targets = targets
			});
			// Example: EffectStartTime 0.2, EachBombDelay 0.3, BombDuration 0.8 and 2 targets give
			// 0.2 + 0.6 + 0.8 + 0.1 = 1.7.
			duration += timing["EffectStartTime"] + timing["EachBombDelay"] * targets.Count + timing["BombDuration"] + 0.1f;
		}
	}
}
