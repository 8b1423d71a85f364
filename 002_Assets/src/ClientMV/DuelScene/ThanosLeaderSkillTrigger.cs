/*
 * Queues a hit blink on the targets together with the skill message carrying the leader, then
 * extends the shot by the trigger's length.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class ThanosLeaderSkillTriggerShot : LeaderSkillShotBase
	{
		public ThanosLeaderSkillTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Leader leader) : base(trigger, leader)
		{
			messages.Add(duration, new TriggerStartEffect(){Trigger = trigger, HitBlinkList = targets});
			
			messages.Add(duration, new ThanosLeaderSkillTriggerMessage(){Trigger = trigger, Targets = targets, Leader = leader});
			
			duration += trigger.Duration;
		}
	}
}
