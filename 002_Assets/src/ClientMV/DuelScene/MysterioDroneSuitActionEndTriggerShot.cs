/*
 * Queues the end message at EffectStartTime. The duration is the effect start time plus its play
 * time (for example 0.3 + 1.2 = 1.5), not the trigger's duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class MysterioDroneSuitActionEndMessage : TriggerPresentationMessageBase
	{
	}
	
	public class MysterioDroneSuitActionEndTriggerShot : TriggerShotBase
	{
		public MysterioDroneSuitActionEndTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			float effectTime = Timing["EffectStartTime"];
			messages.Add(effectTime, new MysterioDroneSuitActionEndMessage { Trigger = trigger });

			duration += effectTime + Timing["EffectPlayTime"];
		}
	}
}
