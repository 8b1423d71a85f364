/*
 * Plays the Agamotto token summon. The start effect is queued first. Every pre-merge execution is
 * then chained in order from the current time. The summon message is placed only at the time the
 * last of them ends, followed by the trigger duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class AgamottoSummonTokenTriggerShot : TriggerShotBase
	{
		public AgamottoSummonTokenTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<IExecution> preMerge, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			messages.Add(duration, new TriggerStartEffect
			{
				From = from,
				Trigger = trigger
			});

			// filterCharacter를 먼저 실행시키면, summon shot으로 바로 가서 비어있는 칸에 소환되는걸 보게된다
			// 그래서 preMerge로 먼저 실행해준다.
			foreach (var exec in preMerge)
			{
				duration = Merge(exec, duel, duration);
			}

			messages.Add(duration, new AgamottoSummonTokenTriggerMessage
			{
				From = from,
				Targets = targets,
				Trigger = trigger
			});
			duration += trigger.Duration;
		}
	}
}
