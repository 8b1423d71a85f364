/*
 * Queues the trigger message from the source at EffectStartTime and extends the duration by the
 * trigger's duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class MysterioDroneSuitMessage : TriggerPresentationMessageBase
	{
	}
	
	public class MysterioDroneSuitTriggerShot : TriggerShotBase
	{			
		public MysterioDroneSuitTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
		{
			messages.Add(Timing["EffectStartTime"], new MysterioDroneSuitMessage { Trigger = trigger, From = from });

			duration += Trigger.Duration;
		}
	}		
}
