/*
 * Plays the Dormammu silence trigger. The start effect is queued at the current time. Every
 * condition execution is merged at SilenceStartTime. A portal message is placed at
 * PortalAppearStartTime. The Dormammu message and the trigger duration follow.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class DormammuSilenceTargetsTriggerShot : TriggerShotBase
	{
		public DormammuSilenceTargetsTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<ConditionTriggerExecution> ctes, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			messages.Add(duration, new TriggerStartEffect()
			{
				From = from,
				Trigger = trigger,
				HitBlinkList = targets
			});

			var dic = trigger.TriggerTiming;
			var conditionTime = dic["SilenceStartTime"];
			foreach (var cte in ctes)
			{
				// Return values are not kept, so all conditions start together at SilenceStartTime
				// rather than one after another.
				Merge(cte, duel, conditionTime);
			}
			
			// over time effect needs delay
			messages.Add(dic["PortalAppearStartTime"], new ShowPortalTriggerMessage
			{
				Targets = targets,
				Trigger = trigger,
				ConditionPresentationDuration = duration
			});
			
			// The portal message above captured duration as it stood before the trigger duration
			// is added below.
			messages.Add(duration, new DormammuSilenceTargetsTriggerMessage
			{
				From = from,
				Targets = targets,
				Trigger = trigger
			});
			duration += trigger.Duration;
		}
	}
}
