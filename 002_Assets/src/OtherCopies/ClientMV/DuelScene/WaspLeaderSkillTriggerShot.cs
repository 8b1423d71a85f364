/*
 * Queues one skill message and extends the shot by the trigger's length.
 */
using ClientMV.Data;

namespace ClientMV.DuelScene
{
	public class WaspLeaderSkillTriggerShot : LeaderSkillShotBase
	{
		public WaspLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader) : base(trigger, leader)
		{
			messages.Add(duration, new WaspLeaderSkillTriggerMessage() { Trigger = trigger });
			
			duration += trigger.Duration;
		}
	}
}
