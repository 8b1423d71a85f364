/*
 * Plays the Phalanx Virus trigger. The start effect is queued, then the condition executions are
 * merged, then the Phalanx message plays. The trigger duration is added last.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Presentation.Common;
using EvtaRel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
	public class PhalanxVirusTriggerShot_Remake : TriggerShotBase
	{
		public PhalanxVirusTriggerShot_Remake(TriggerPresentationData trigger, List<Slot> targets, List<ConditionTriggerExecution> ctes, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			messages.Add(duration, new TriggerStartEffect()
			{
				HitBlinkList = targets,
				Trigger = trigger
			});

			foreach (var cte in ctes)
			{
				// Every condition is merged at 0, and duration is overwritten each time. Only the
				// last condition's returned time decides when the message plays; with no
				// conditions, duration is unchanged.
				duration = Merge(cte, duel, 0);
			}
			
			messages.Add(duration, new PhalanxVirusTriggerMessage_Remake
			{
				Targets = targets,
				Trigger = trigger
			});
			duration += trigger.Duration;
		}
	}
}
