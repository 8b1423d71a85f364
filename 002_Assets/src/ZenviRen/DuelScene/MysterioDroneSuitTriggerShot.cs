/*
 * Queues one MysterioDroneSuitMessage for the source at EffectStartTime and lengthens the shot by
 * the trigger's duration.
 */
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel.Duel;
using Melvezo;

namespace ZenviRen.DuelScene
{
	public class MysterioDroneSuitTriggerShot : TriggerShotBase
	{
		public MysterioDroneSuitTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
		{
			this.messages.Add(this.Timing["EffectStartTime"], new MysterioDroneSuitMessage
			{
				Trigger = trigger,
				From = from
			});
			this.duration += base.Trigger.Duration;
		}
	}
}
