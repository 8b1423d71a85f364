/*
 * Blinks the targets, plays a pre-disappear effect and queues the disappear message. It then
 * pushes the duration past the staggered disappearance and merges the trigger's remaining
 * executions after that point.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class IronManInfinityGauntletDisappearMsg : TriggerPresentationMessageBase
	{
	}

	public class IronManInfinityGauntletDisappearTargetTriggerShot : TriggerShotBase
	{
		public IronManInfinityGauntletDisappearTargetTriggerShot(TriggerPresentationData trigger, List<Slot> targets, TriggerExecution exec, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);
			TriggerMessage.PlayPrefab(messages, Timing["BeforeDisappearTime"], targets, Prefab["BeforeDisappearEffect"]);

			messages.Add(duration, new IronManInfinityGauntletDisappearMsg { Trigger = trigger, Targets = targets });

			duration += Timing["DisappearStartTime"];
			// Worked example: start 0.5 + 0.2 × 3 targets + disappear 1.0 gives 2.1.
			duration += Timing["DisappearEachDelay"] * targets.Count;
			duration += Timing["DisappearDuration"];

			foreach (IExecution execution in exec.Executions)
			{
				if (execution is RemoveCharacter)
				{
					RemoveCharacter remove = execution as RemoveCharacter;
					// Removals all merge at the same fixed time without moving it. Other
					// executions use the returned duration, so they play one after another.
					Merge(new RemoveCharacterShot(remove.CardId, remove.SlotEnum, false), duration);
				}
				else
				{
					duration = Merge(execution, duel, duration);
				}
			}
			// The list is cleared after merging, so none of its executions remain for anything
			// that reads it later.
			exec.Executions.Clear();
		}
	}
}
