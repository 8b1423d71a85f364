/*
 * Plays one Shuri beam. Only the first beam shows the start effect and waits for EffectStartTime;
 * later beams start at 0. The beam message and then each execution are chained from that time, and
 * the list is cleared afterward.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class ShuriBeamTriggerShot : TriggerShotBase
	{
		public ShuriBeamTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets,bool isFirst, TriggerExecution exec, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			if (isFirst)
			{
				messages.Add(duration, new TriggerStartEffect
				{
					From = from,
					HitBlinkList = targets,
					Trigger = trigger
				});	
			}

			var tempDur = isFirst? trigger.TriggerTiming["EffectStartTime"] : 0f;
			messages.Add(tempDur, new ShuriBeamTriggerMessage
			{
				From = from,
				Targets = targets,
				Trigger = trigger,
				IsFirst = isFirst
			});

			foreach (var ex in exec.Executions)
			{
				tempDur = Merge(ex, duel, tempDur);
			}
			exec.Executions.Clear();
			
			// Duration grows by the trigger duration regardless of where the chained executions
			// end.
			duration += trigger.Duration;
		}
	}
}
