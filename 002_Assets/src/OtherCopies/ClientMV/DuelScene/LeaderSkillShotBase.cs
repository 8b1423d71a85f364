/*
 * Shared base for leader-skill shots: when the trigger uses the common leader effect, it is queued
 * at LeaderCommonEffectStartTime before the subclass adds its own messages.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class LeaderSkillShotBase : TriggerShotBase
	{
		public LeaderSkillShotBase(TriggerPresentationData trigger, Leader leader) : base(trigger)
		{
			if(trigger.IsUsingLeaderCommonEffect)
				TriggerMessage.PlayLeaderSkillStart(messages, Timing["LeaderCommonEffectStartTime"], leader, trigger);
		}
	}
}
