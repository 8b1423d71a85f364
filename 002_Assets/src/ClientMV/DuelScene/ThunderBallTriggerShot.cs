/*
 * Queues the Thunder Ball message and chains every execution of the trigger one after another from
 * HitStartTime. Each execution starts where Merge reports the previous one ended. Character combat
 * data is supplied to the combat base.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class ThunderBallTriggerShot : CombatTriggerShotBase
	{
		public ThunderBallTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, TriggerExecution execution, EvtaRel.Duel.Duel duel) : base(trigger, from, targets, true)
		{
			messages.Add(duration, new ThunderBallTriggerMessage
			{
				Trigger = trigger,
				From = from,
				Targets = targets
			});

			var effectStartTime = trigger.TriggerTiming["HitStartTime"];
			foreach (var exec in execution.Executions)
			{
				effectStartTime = Merge(exec, duel, effectStartTime);
			}
			// Clearing leaves the execution with no sub-executions once they are merged here.
			execution.Executions.Clear();
		}

		protected override CombatPresentationData GetCombatPresentationData()
		{
			return GetData(CombatDataType.Character);
		}
	}
}
