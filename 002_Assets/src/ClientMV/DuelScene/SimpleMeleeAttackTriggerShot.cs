/*
 * Plays a melee strike for each target in order, using the MeleeAttack data passed in. A hit
 * message is queued after each backstep and advance, and returns are timed between targets.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	public class SimpleMeleeAttackTriggerMessage : TriggerPresentationMessageBase
	{
		public Slot Target;
	}
	public class SimpleMeleeAttackTriggerShot : TriggerShotBase
	{
		public SimpleMeleeAttackTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int fromId, string fromName, MeleeAttack data) : base(trigger)
		{
			var fromData = CardDataRepository.GetCardPresentationData(fromName);
			var fromCommon = fromData.Common;
			var misc = trigger.TriggerTiming;

			messages.Add(duration, (new TriggerStartEffect
			{
				From = from,
				HitBlinkList = targets,
				Trigger = trigger
			}));

			// With no targets the loop is skipped and the shot ends at AttackStartTime.
			duration += misc["AttackStartTime"];

			for (int i = 0; i < targets.Count; i++)
			{
				var target = targets[i];

				CharacterMeleeAttackMessage meleeMessage = new CharacterMeleeAttackMessage
				{
					CardID = fromId,
					PresentationData = data,
					TargetSlotEnum = (int)target.SlotEnum,
					ShowRedBlink = false,
				};
				messages.Add(duration, meleeMessage);

				// With a backstep of 0.2 and an advance of 0.3, the hit message is queued 0.5
				// after its strike.
				duration += data.Backstep.BackstepDuration;
				duration += data.Advance.AdvanceDuration;

				messages.Add(duration, new SimpleMeleeAttackTriggerMessage
				{
					From = from,
					Target = target,
					Trigger = trigger
				});

				// The last target adds only 0.1, while earlier ones add the full return so the
				// next strike starts after the attacker is back.
				if (i == targets.Count - 1)
				{
					duration += 0.1f;
				}
				else
				{
					duration += data.Return.ReturnDuration;
				}
			}
		}
	}
}
