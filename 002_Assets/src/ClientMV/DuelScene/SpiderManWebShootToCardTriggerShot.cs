/*
 * Shoots a web at each hand card in turn. Each shot message is spaced ShootEachDelay (0 when the
 * key is missing) after the previous one. The card's execution is merged BindCardStartTime after
 * its own shot. No trigger duration is added.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
	public class SpiderManWebShootToCardTriggerShot : TriggerShotBase
	{
		public SpiderManWebShootToCardTriggerShot(TriggerPresentationData trigger, Slot from, List<HandCardCardAvailableUIExecution> handCardUIExecs, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			messages.Add(duration, new TriggerStartEffect
			{
				From = from,
				Trigger = trigger
			});

			var delay = Timing.GetOrDefault("ShootEachDelay", 0f);
			var tempDur = duration;
			foreach (var hAExec in handCardUIExecs)
			{
				messages.Add(tempDur, new SpiderManWebShootTriggerMessage
				{
					Trigger = trigger,
					From = from,
					CardID = hAExec.TargetCardId
				});
				duration = tempDur + Timing["BindCardStartTime"];
				// Duration ends as Merge's result for the last card only. With a delay of 0.2 and
				// three cards, the last shot is at 0.4 past the start. With no cards, duration is
				// unchanged.
				duration = Merge(hAExec, duel, duration);

				tempDur += delay;
			}
		}
	}
}
