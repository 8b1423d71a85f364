using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class UltronSummonBotOnHitTriggerShot : TriggerShotBase
	{
		public UltronSummonBotOnHitTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<IExecution> preMergeExecutions, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			messages.Add(duration, new TriggerStartEffect()
			{
				Trigger = trigger,
				From = from,
			});

			// Duration is moved to SummonStartTime before the pre-merged executions begin.
			duration += trigger.TriggerTiming["SummonStartTime"];

			// 먼저 Attack 하면, leader의 attack shot이 나오기 전에 limiter destroy shot에서 card shot이 나타나서 이상하게 보임
			// 그래서 먼저 attack 좌표로 움직이도록 preMerge로 처리한다
			foreach (var exec in preMergeExecutions)
			{
				duration = Merge(exec, duel, duration);
			}

			// Starts only after every pre-merged execution has finished.
			messages.Add(duration, new UltronSummonBotOnHitTriggerMessage
			{
				From = from,
				Targets = targets,
				Trigger = trigger
			});

			duration += trigger.Duration;
		}
	}
}
