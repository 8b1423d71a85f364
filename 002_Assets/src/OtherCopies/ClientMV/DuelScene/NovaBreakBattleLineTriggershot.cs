/*
 * Plays Nova's battle line break. A start effect that blinks the targets and the Nova message are
 * queued at the current time. A swap message carries both card IDs and both slots, plus the source
 * card's name and trigger type taken from the execution.
 */
using System.Collections.Generic;
using ClientMV.Data;
using EvtaRel;
using EvtaRel.Duel.Execution;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class NovaBreakBattleLineTriggershot : TriggerShotBase
	{
		public NovaBreakBattleLineTriggershot(TriggerPresentationData trigger, Slot from, List<Slot> targets, SwapCharacter swapCharacter, TriggerExecution triggerExecution) : base(trigger)
		{
			var dic = trigger.TriggerTiming;

			messages.Add(duration, new TriggerStartEffect()
			{
				Trigger = trigger,
				HitBlinkList = targets,
				From = from
			});
			// Placed at the absolute SwapStartTime value, not offset from duration. The swap can
			// therefore fall anywhere inside the trigger's span.
			messages.Add(dic["SwapStartTime"], new SwapCharacterTriggerMessage()
			{
				CardID = swapCharacter.StartCardId,
				EndCardId = swapCharacter.EndCardId,
				StartSlotEnum = swapCharacter.StartSlotEnum,
				EndSlotEnum = swapCharacter.EndSlotEnum,
				SourceName = triggerExecution.SourceCardName,
				TriggerType = triggerExecution.TriggerType
			});
			messages.Add(duration, new NovaBreakBattleLineTriggerMessage
			{
				From = from,
				Targets = targets,
				Trigger = trigger
			});
			duration += trigger.Duration;
		}
	}
}
