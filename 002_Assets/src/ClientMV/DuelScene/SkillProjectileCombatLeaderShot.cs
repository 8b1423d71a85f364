/*
 * Skill leader shot that plays every prefab whose key contains "Start" at EffectStartTime. It
 * fires the combat projectile at FireStartTime from the optional pivot, then plays "Hit" once the
 * projectile's duration has passed.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class SkillProjectileCombatLeaderShot : SkillCombatShotBase
	{
		public SkillProjectileCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			TriggerPrefab pivot = data.Prefab.ContainsKey("Pivot") ? data.Prefab["Pivot"] : null;

			foreach(var key in data.Prefab.Keys)
			{
				// Case-sensitive substring test, so any key containing "Start" plays, all at the
				// same time and pivot.
				if (key.Contains("Start"))
				{
					TriggerMessage.PlayPrefabAt(messages, data.Timing["EffectStartTime"], Attacker, data.Prefab[key], pivot);
				}
			}

			TriggerMessage.FireCombatProjectile(messages, Timing["FireStartTime"], Attacker, Defender, Data.ProjectileData, pivot);
			{
				// E.g. a FireStartTime of 0.5 plus a projectile duration of 0.3 puts the hit at
				// 0.8, the value GetHitTiming returns.
				var startTime = Data.Timing["FireStartTime"] + Data.ProjectileData.CurrentProjectileData.Duration;
				TriggerMessage.PlayPrefab(messages, startTime, defender, data.Prefab["Hit"]);
			}
		}

		public override float GetHitTiming()
		{
			return Data.Timing["FireStartTime"] + Data.ProjectileData.CurrentProjectileData.Duration;
		}
	}
}
