/*
 * Queues the skill message with the leader and targets, then extends the shot by the trigger's
 * length.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
	internal class BlackPantherLeaderSkillTriggerShot : LeaderSkillShotBase
	{
		public BlackPantherLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<Slot> targets) : base(trigger,leader)
		{
			messages.Add(duration, new BlackPantherLeaderSkillTriggerMessage()
			{
				Trigger = trigger,
				Leader = leader,
				Targets = targets,
			});
			
			duration += trigger.Duration;
		}
	}
}
