/*
 * Plays the source card's melee attack on each target in turn. For each target it queues an attack
 * message, a slash prefab turned toward that target, and a damage hit. Each next target starts
 * after the previous attack's backstep, advance and return durations.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	public class DraxInfinityWarTriggerShot : TriggerShotBase
	{
		public DraxInfinityWarTriggerShot(TriggerPresentationData trigger, int sourceCardId, string sourceCardName, Slot from, List<Slot> targets) : base(trigger)
		{
			CardPresentationData cardPresentationData = CardDataRepository.GetCardPresentationData(sourceCardName);
			// The combat data is found through the card's combat character name, not through the
			// card name.
			var combatData = CardDataRepository.GetCombatPresentationData(cardPresentationData.CombatData.CombatCharacterPresName);

			float delay = 0;
			foreach (var target in targets)
			{
				messages.Add(delay, new CharacterMeleeAttackMessage
				{
					CardID = sourceCardId,
					PresentationData = combatData.MeleeAttackData,
					TargetSlotEnum = target.Index,
					ShowRedBlink = false
				});

				// The slash is rotated by the XZ-plane angle from the source slot to this target.
				TriggerMessage.PlayPrefab(messages, delay + Timing["SlashStartTime"], from, Prefab["Slash"], (obj) => {
					UnityEngine.Vector3 fromPos = from.transform.position;
					UnityEngine.Vector3 toPos = target.transform.position;
					float angle = TriggerPrefabHelper.CalculateXZPlaneAngle(fromPos, toPos);
					TransformSelector.Apply(obj, angle);
				});

				TriggerMessage.PlayDamaged(messages, delay + Timing["HitStartTime"], target, trigger.HitData, Prefab["Hit"]);

				// Worked example: backstep 0.2 + advance 0.3 + return 0.25 means the next target
				// starts 0.75 later.
				delay += combatData.MeleeAttackData.Backstep.BackstepDuration;
				delay += combatData.MeleeAttackData.Advance.AdvanceDuration;
				delay += combatData.MeleeAttackData.Return.ReturnDuration;
			}

			// With an empty target list, delay stays 0 and the duration does not change.
			duration += delay;
		}
	}
}
