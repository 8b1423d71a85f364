/*
 * Queues a start blink and the skill message on the targets, then extends the shot by the
 * trigger's length.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class NickFuryLeaderSkillTriggerShot : LeaderSkillShotBase
	{
		public NickFuryLeaderSkillTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Leader from) : base(trigger, from)
		{
			messages.Add(duration, new TriggerStartEffect()
			{
				Trigger = trigger,
				EffectBlinkList = targets
			});
			
			messages.Add(duration, new NickFurySkillTriggerMessage()
			{
				Trigger = trigger,
				Targets = targets
			});
			
			duration += trigger.Duration;
		}
	}
}
