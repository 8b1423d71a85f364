/*
 * Presents a two-stage virus hit built on UnrolledShotBase. The center target's message starts at
 * time zero, and the target is removed if it died. When the trigger execution still holds
 * sub-executions, the surrounding targets are struck second. Each execution is merged only when
 * its query yields a shot, and the total length depends on whether the second stage runs.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class PhalanxVirusTriggerMessage : TriggerPresentationMessageBase
{
}

public class PhalanxVirusTriggerShot : UnrolledShotBase
{
	public PhalanxVirusTriggerShot (TriggerPresentationData trigger,
							   Slot centerTarget,
							   List<Slot> targets,
							   bool isCenterDead,
							   EvtaRel.Duel.Execution.SetCharacterHp firstSetHpExecution,
							   EvtaRel.Duel.Execution.TriggerExecution execution,
							   EvtaRel.Duel.Duel duel)
    : base(trigger)
	{
		var timing = trigger.TriggerTiming;

		var firstHitStartTime = 0.0f;
		messages.Add(firstHitStartTime, new PhalanxVirusTriggerMessage
		{
			Trigger = trigger,
			Targets = new List<Slot> { centerTarget }
		});
		var queryFirstShot = new PresentationShotFactoryBase.QueryShot(firstSetHpExecution, duel);
		
		// When the query yields no shot for the first hp change, the hit message still plays but
		// no hp presentation is merged.
		if(queryFirstShot.Query())
		{
			Merge(queryFirstShot.Shot, timing["FirstHitStartTime"]);
		}
		
		if(isCenterDead)
		{
			messages.Add(timing["FirstDeadStartTime"], new RemoveCharacterMessage
			{
				CardID = firstSetHpExecution.CardId,
				SlotEnum = centerTarget.SlotEnum
			});
		}

		// A non-empty sub-execution list is what enables the second stage, and every entry in it
		// is queried and merged at SecondHitStartTime.
		if (execution.Executions.Count != 0)
		{
			// 두번째 타격
			messages.Add(timing["SecondHitStartTime"], new PhalanxVirusTriggerMessage
			{
				Trigger = trigger,
				Targets = targets
			});

			foreach (var subexecution in execution.Executions)
			{
				var queryShot = new PresentationShotFactoryBase.QueryShot(subexecution, duel);
				if(queryShot.Query())
				{
					Merge(queryShot.Shot, timing["SecondHitStartTime"]);
				}
			}
			
			duration += timing["SecondDeadStartTime"];
		}
		else
		{
			// Without a second stage, the shot ends at FirstDeadStartTime even when the center
			// target survived.
			duration += timing["FirstDeadStartTime"];
		}
	}
}
}
