/*
 * Sends one MysterioDroneSuitActionEndMessage at EffectStartTime and extends the shot to cover
 * that start plus EffectPlayTime, for example 0.3 + 1.2 = 1.5.
 */
using System.Collections.Generic;
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel.Duel;
using Melvezo;

namespace ZenviRen.DuelScene
{
	public class MysterioDroneSuitActionEndTriggerShot : TriggerShotBase
	{
		public MysterioDroneSuitActionEndTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			float num = this.Timing["EffectStartTime"];
			this.messages.Add(num, new MysterioDroneSuitActionEndMessage
			{
				Trigger = trigger
			});
            this.duration += num + this.Timing["EffectPlayTime"];
		}
	}
}
