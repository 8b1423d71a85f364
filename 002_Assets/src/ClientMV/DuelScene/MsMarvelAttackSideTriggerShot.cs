/*
 * Specialises the base melee attack by hooking two phases. At each target's backstep, it queues a
 * side attack message with the target's world position and the trigger's prefab and timing. At
 * each hit, it queues an on-hit message for that target.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class MsMarvelAttackSideTriggerShot : BaseMeleeAttackTriggerShot
	{
		public MsMarvelAttackSideTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, TriggerExecution triggerExecution, MeleeAttack data) : base(trigger, from, targets, triggerExecution, data)
		{
			// The lambda's duration parameter is the hook time passed in by Build, not the shot's
			// own field.
			this.OnBackstep = (target, duration) =>
			{
				messages.Add(duration, new MsMarvelAttackSideTriggerMessage
				{
					TargetPosition = target.transform.position,
					Prefab = trigger.TriggerPrefab,
					Timing = trigger.TriggerTiming,
					From = from
				});
			};
			
			this.OnHit = (target, duration) =>
			{
				messages.Add(duration, new MsMarvelAttackSideOnHitTriggerMessage
				{
					Trigger = trigger,
					Target = target
				});
			};
		}
	}
}
