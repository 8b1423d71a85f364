/*
 * Generic range shot that, when a "Start" prefab exists, plays it on the attacker at an optional
 * "Pivot". It then sets the attack start and plays "Hit" at OnHitStart.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class RangeCombatAtPivotShot : RangeCombatShotBase
	{
		public RangeCombatAtPivotShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			Dictionary<string, TriggerPrefab> prefab = data.Prefab;
			Dictionary<string, float> timing = data.Timing;

			if (prefab.ContainsKey("Start"))
			{
				// A missing EffectStartTime falls back to OnFireStart, and a missing Pivot passes
				// null.
				var effectStart = timing.GetOrDefault("EffectStartTime", OnFireStart);
				TriggerPrefab pivot = data.Prefab.GetOrDefault("Pivot", null);

                TriggerMessage.PlayPrefabAt(messages, effectStart, attacker, prefab["Start"], pivot);
			}

			// A missing AttackStartTime yields 0, and the value replaces the inherited one.
			AttackStartTime = timing.GetOrDefault("AttackStartTime", 0.0f);
			TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
		}
	}
}
