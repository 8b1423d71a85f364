/*
 * Specialises the base melee attack with two hooks. At the attack's start, it queues a Hulk start
 * message for all targets. At each target's hit, it queues an on-hit message for that target.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class HulkMeleeAttackTriggerShot : BaseMeleeAttackTriggerShot
	{
		public HulkMeleeAttackTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, TriggerExecution triggerExecution, MeleeAttack data) : base(trigger, from, targets, triggerExecution, data)
		{
			// OnStart fires once per Build, at the start time, before AttackStartTime is added.
			this.OnStart = duration =>
			{
				messages.Add(duration, new HulkMeleeAttackStartTriggerMessage
				{
					From = from,
					Trigger = trigger,
					Targets = targets
				});
			};

			this.OnHit = (target, duration) =>
			{
				messages.Add(duration, new HulkMeleeAttackOnHitTriggerMessage
				{
					From = from,
					Trigger = trigger,
					Target = target
				});
			};
		}
	}
}
