/*
 * Builds the timeline for a melee trigger in Build rather than in the constructor. A start effect
 * plays first. Then, for each target in list order, an attack message is queued, followed by
 * backstep, advance and return phases. Optional hooks fire at each phase boundary and receive the
 * time of that moment, so subclasses can queue their own messages there. Build returns the
 * accumulated duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public partial class BaseMeleeAttackTriggerShot : TriggerShotBase
	{
		public BaseMeleeAttackTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, TriggerExecution triggerExecution, MeleeAttack data) : base(trigger)
		{
			this.trigger = trigger;
			this.from = from;
			this.targets = targets;
			this.triggerExecution = triggerExecution;
			this.data = data;
		}

		public override float Build()
		{
			var dic = trigger.TriggerTiming;
			messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });
			OnStart?.Invoke(duration);
			duration += dic["AttackStartTime"];
			// If duration starts at 0, take AttackStartTime 0.5, backstep 0.2, advance 0.3, return
			// 0.4 and two targets. OnHit then fires at 1.0 and at 1.9, and the loop ends at 2.3,
			// before AdditionalPostDelay is added.
			for (int i = 0; i < targets.Count; i++)
			{
				var target = targets[i];
				messages.Add(duration, new CharacterMeleeAttackMessage
				{
					CardID = triggerExecution.SourceCardId,
					PresentationData = data,
					TargetSlotEnum = (int)target.SlotEnum
				});
				
				OnBackstep?.Invoke(target, this.duration);
				duration += data.Backstep.BackstepDuration;
				duration += data.Advance.AdvanceDuration;
				OnHit?.Invoke(target, this.duration);
				duration += data.Return.ReturnDuration;
				OnReturned?.Invoke(target, this.duration);
			}
			duration += AdditionalPostDelay;
			return duration;
		}
	}
}
