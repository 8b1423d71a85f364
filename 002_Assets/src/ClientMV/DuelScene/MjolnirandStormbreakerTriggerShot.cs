/*
 * Strikes two diagonal lines of three slots that pass through the first target. The Mjolnir line
 * uses indices ±4 and the Stormbreaker line uses ±2. If the slot at +offset is missing, that
 * line's order is reversed and its angle turns by 180 degrees. Both weapon prefabs play on the
 * centre slot, and each one's Pivot is rotated on Z. Hits then walk the combined six entries at
 * fixed intervals.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class MjolnirandStormbreaker : TriggerShotBase
	{
		public MjolnirandStormbreaker(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			List<Slot> mjolnir;
			List<Slot> stormbreaker;
			List<Slot> allSlot;

			{
				Slot centerTarget = targets[0];

				// List.Find returns null when no target has that index, so entries may be null.
				mjolnir = new List<Slot>
				{
					targets.Find(x => x.Index == centerTarget.Index + 4),
					centerTarget,
					targets.Find(x => x.Index == centerTarget.Index - 4)
				};

				int mjolnirAngle = 45;
				// Worked example: for centre 5 with no slot 9, the list becomes [1, 5, null] and
				// the angle becomes 225.
				if (mjolnir[0] == null)
				{
					mjolnirAngle = 225;
					mjolnir.Reverse();
				}

				stormbreaker = new List<Slot>
				{
					targets.Find(x => x.Index == centerTarget.Index + 2),
					centerTarget,
					targets.Find(x => x.Index == centerTarget.Index - 2)
				};

				int stormbreakerAngle = -45;
				if (stormbreaker[0] == null)
				{
					stormbreakerAngle = -225;
					stormbreaker.Reverse();
				}

				allSlot = new List<Slot>();
				allSlot.AddRange(mjolnir);
				allSlot.AddRange(stormbreaker);

				TriggerMessage.PlayPrefab(messages, Timing["MjolnirStartTime"], centerTarget, Prefab["Mjolnir"], (go) =>
				{
					Transform pivot = go.FindChildByName("Pivot").transform;
					pivot.localEulerAngles = pivot.localEulerAngles.OverrideZ(mjolnirAngle);
				});
				TriggerMessage.PlayPrefab(messages, Timing["StormBreakerStartTime"], centerTarget, Prefab["StormBreaker"], (go) =>
				{
					Transform pivot = go.FindChildByName("Pivot").transform;
					pivot.localEulerAngles = pivot.localEulerAngles.OverrideZ(stormbreakerAngle);
				});
			}

			float timing = Timing["HitStartTime"];
			foreach (Slot slot in allSlot)
			{
				// Null or empty slots are skipped but still use up one HitInterval, so the hits
				// stay evenly spaced along the line.
				if(slot != null && slot.HasCharacter)
				{
					TriggerMessage.PlayPrefab(messages, timing, slot, Prefab["MagicHit"]);
					TriggerMessage.PlayPrefab(messages, timing, slot, Prefab["LightningHit"]);
					TriggerMessage.PlayDamaged(messages, timing, slot, trigger.HitData);
				}

				timing += Timing["HitInterval"];
			}		

			duration += trigger.Duration;
		}
	}
}
