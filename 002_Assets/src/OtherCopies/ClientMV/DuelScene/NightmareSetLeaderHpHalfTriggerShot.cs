/*
 * Queues one message naming the source and target leaders, then extends the shot by the trigger's
 * length.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class NightmareSetLeaderHpHalfTriggerShot : LeaderSkillShotBase
	{
		public NightmareSetLeaderHpHalfTriggerShot(TriggerPresentationData trigger, Leader from, Leader target) : base(trigger, from)
		{
			messages.Add(duration, new NightmareSetLeaderHpHalfTriggerMessage()
			{
				Trigger = trigger,
				From = from,
				Target = target
			});
			
			duration += trigger.Duration;
		}
	}
}
