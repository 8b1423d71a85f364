/*
 * Plays the Ebony Maw silence trigger. The start effect and the silence message are queued at the
 * current time. Then a query shot is built for each condition execution and merged at
 * SlienceStartTime, but only if its query succeeds. The shot grows by the trigger duration alone.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Presentation.Common;
using ClientMV.Presentation.DuelScene;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class EbonyMawSlienceTriggerShot : TriggerShotBase
	{
		public EbonyMawSlienceTriggerShot(Slot from, List<Slot> targets, TriggerPresentationData trigger, List<ConditionTriggerExecution> ctes, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			messages.Add(duration, new TriggerStartEffect()
			{
				From = from,
				HitBlinkList = targets,
			});

			messages.Add(duration, new EbonyMawSlienceTriggerMessage()
			{
				From = from,
				Targets = targets,
				Trigger = trigger
			});

			var silenceTime = trigger.TriggerTiming["SlienceStartTime"];
			foreach (var ec in ctes)
			{
				var queryShot = new PresentationShotFactoryBase.QueryShot(ec, duel);
				// A failed query adds nothing to the timeline.
				if (queryShot.Query())
				{
					Merge(queryShot.Shot, silenceTime);
				}
			}

			duration += trigger.Duration;
		}
	}
}
