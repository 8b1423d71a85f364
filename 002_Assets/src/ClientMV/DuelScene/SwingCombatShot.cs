/*
 * Melee shot that adds AttackStartTime and plays every "Start"-containing prefab at
 * EffectStartTime from the optional "Pivot". It queues a SwingCombatMessage at SwingStartTime
 * aimed at the defender and plays "Hit" at OnHitStart.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class SwingCombatMessage : PresentationMessageBase
	{
		public Slot From;
		public CombatPresentationData Data;
		public Vector3 TargetPosition;
	}

	public class SwingCombatShot : MeleeCombatShotBase
	{
		public SwingCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			AttackStartTime += data.Timing.GetOrDefault("AttackStartTime", 0.0f);

			var pivot = data.Prefab.ContainsKey("Pivot") ? data.Prefab["Pivot"] : null;

			foreach (var key in data.Prefab.Keys)
			{
				// Substring match: every key containing "Start" plays, each at the same time and
				// pivot.
				if (key.Contains("Start"))
				{
					var effectStartTiming = data.Timing.GetOrDefault("EffectStartTime", 0.0f);
					TriggerMessage.PlayPrefabAt(messages, effectStartTiming, Attacker, data.Prefab[key], pivot);
				}
			}

			// SwingStartTime has no fallback and must be present.
			messages.Add(data.Timing["SwingStartTime"], new SwingCombatMessage
			{
				From = attacker.GetSlot(),
				TargetPosition = defender.GetTargetPosition(),
				Data = data
			});

			TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
		}
	}
}
