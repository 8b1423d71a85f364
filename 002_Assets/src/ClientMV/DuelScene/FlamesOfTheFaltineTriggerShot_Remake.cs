/*
 * Plays the Flames of the Faltine trigger. The start effect is queued first. The silence from each
 * condition execution is shown at SilenceStartTime if its query succeeds. The Flames message
 * follows at the current time, and the trigger duration is then added.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
	public class FlamesOfTheFaltineTriggerShot_Remake : TriggerShotBase
	{
		public FlamesOfTheFaltineTriggerShot_Remake(TriggerPresentationData trigger, List<Slot> targets, TriggerExecution execution, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			var silenceTime = trigger.TriggerTiming["SilenceStartTime"];
			messages.Add(duration, new TriggerStartEffect()
			{
				Trigger = trigger,
				HitBlinkList = targets
			});

			// The loop walks backward so that RemoveAt does not shift indices still to be visited.
			// Executions of other kinds stay in the list, and each condition execution is removed
			// even if its query failed.
			for (var i = execution.Executions.Count - 1; i >= 0; i--)
			{
				var exec = execution.Executions[i];
				if (exec is ConditionTriggerExecution cte)
				{
					var queryShot = new PresentationShotFactoryBase.QueryShot(cte, duel);
					if (queryShot.Query())
					{
						Merge(queryShot.Shot, silenceTime);
					}
					// silence라는걸 보여주었으니, 데이터에서는 지워준다
					execution.Executions.RemoveAt(i);
				}
			}

			messages.Add(duration, new FlamesOfTheFaltineTriggerMessage_Remake
			{
				Targets = targets,
				Trigger = trigger
			});
			duration += trigger.Duration;
		}
	}
}
