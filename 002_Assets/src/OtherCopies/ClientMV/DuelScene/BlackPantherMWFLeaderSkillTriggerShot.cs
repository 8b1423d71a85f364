/*
 * Queues a hit blink on the targets and the skill message, both at once, then extends the shot by
 * the trigger's length.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class BlackPantherMWFLeaderSkillTriggerShot : LeaderSkillShotBase
	{
		public BlackPantherMWFLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<Slot> targets) : base(trigger, leader)
		{
			messages.Add(duration, new TriggerStartEffect(){Trigger = trigger, HitBlinkList = targets});
			
			messages.Add(duration, new BlackPantherMWFLeaderSkillTriggerMessage()
			{
				Trigger = trigger, Leader = leader,
				Targets = targets,
			});
			
			duration += trigger.Duration;
		}
	}
}
