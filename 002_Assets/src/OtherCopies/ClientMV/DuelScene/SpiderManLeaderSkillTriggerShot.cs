/*
 * Derives from UnrolledShotBase rather than the leader base, so it queues the common leader effect
 * itself. It merges the opponent's resource change when the web returns and hands its own resource
 * change to the skill message.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using UnityEngine;

namespace ClientMV.DuelScene
{
	internal class SpiderManLeaderSkillTriggerShot : UnrolledShotBase
	{
		public SpiderManLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader myLeader, SetPlayerResourceCount mySetResource, SetPlayerResourceCount opponentSetResource, Duel duel)
			: base(trigger)
		{
			var timing = trigger.TriggerTiming;

			// The key check means a timing table without LeaderCommonEffectStartTime skips the
			// common effect instead of failing on lookup.
			if (trigger.IsUsingLeaderCommonEffect && Timing.ContainsKey("LeaderCommonEffectStartTime"))
			{
				TriggerMessage.PlayLeaderSkillStart(messages, Timing["LeaderCommonEffectStartTime"], myLeader, trigger);
			}

			var innerStartTiming = timing["WebReturnStartTime"];
			
			// Only the opponent's resource change is merged as an execution, and the caster's own
			// change travels inside the message.
			Merge(opponentSetResource, duel, innerStartTiming);

			messages.Add(duration, new SpiderManLeaderSkillTriggerMessage()
			{
				Trigger = trigger,
				MyLeader = myLeader,
				SetResource = mySetResource,
			});

			duration += trigger.Duration;
		}
	}
}
