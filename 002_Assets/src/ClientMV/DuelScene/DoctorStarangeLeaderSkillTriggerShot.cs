/*
 * Queues a start blink and the skill message at the current duration. It then plays the
 * BillboardStart prefab on every target at BillboardStartTime and extends the shot by the
 * trigger's length.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
	public class DoctorStarangeLeaderSkillTriggerShot : LeaderSkillShotBase
	{
		public DoctorStarangeLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<Slot> targets) : base(trigger,leader)
		{
			messages.Add(duration, new TriggerStartEffect(){Trigger = trigger, EffectBlinkList = targets});
			
			messages.Add(duration, new DoctorStarangeLeaderSkillTriggerMessage()
			{
				Trigger = trigger,
				Leader = leader,
			});
			
			// The null callback means the prefab is spawned without per-target setup.
			TriggerMessage.PlayPrefab(messages, Timing["BillboardStartTime"], targets, Prefab["BillboardStart"], null);
			
			duration += trigger.Duration;
		}
	}
}
