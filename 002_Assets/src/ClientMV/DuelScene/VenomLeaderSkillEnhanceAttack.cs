/*
 * Queues the skill message, a start blink and a buff message on the targets, all at the same time,
 * then extends the shot by the trigger's length.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class VenomLeaderSkillEnhanceAttack : LeaderSkillShotBase
	{
		public VenomLeaderSkillEnhanceAttack(TriggerPresentationData trigger, Leader from, List<Slot> targets) : base(trigger, from)
		{
			messages.Add(duration, new VenomLeaderSkillTriggerMessage(){Leader = from, Trigger = trigger});
			
			messages.Add(duration, new TriggerStartEffect()
			{
				Trigger = trigger,
				EffectBlinkList = targets
			});
			
			messages.Add(duration, new BuffTriggerMessage()
			{
				Trigger = trigger,
				Targets = targets
			});
			
			duration += trigger.Duration;
		}
	}
}
