/*
 * Plays a water debuff in three stages, reading each prefab and timing from the trigger's own
 * dictionaries. A start prefab plays on the source, then a projectile on each target, then a
 * debuff effect on each target.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;
using DG.Tweening;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class HydroManReduceAttack : TriggerShotBase
	{
		public HydroManReduceAttack(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			TriggerPrefab startPrefab = trigger.TriggerPrefab["DebuffStart"];
			float startTiming = trigger.TriggerTiming["DebuffStart"];

			TriggerMessage.PlayPrefab(messages, startTiming, from, startPrefab);

			TriggerPrefab projectilePrefab = trigger.TriggerPrefab["WaterDebuffToTarget"];
			float attackProjectileTiming = trigger.TriggerTiming["WaterDebuffToTarget"];

			TriggerMessage.PlayPrefab(messages, attackProjectileTiming, targets, projectilePrefab);

			float hitTiming = trigger.TriggerTiming["DebuffToTarget"];
			TriggerPrefab effectPrefab = trigger.TriggerPrefab["DebuffToTarget"];
			// Each effect instance takes its target character's main texture for the "billboard"
			// entry, so it matches that character.
			TriggerMessage.PlayPrefab(messages, hitTiming, targets, effectPrefab, (slot, obj) => { MainTextureTargetContainer.Apply(obj, slot.Character, "billboard"); });

			duration += trigger.Duration;
		}
	}
}
