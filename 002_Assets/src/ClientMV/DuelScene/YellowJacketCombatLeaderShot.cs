/*
 * Range leader shot that fires two projectiles, each with a "Start" flash: the first from the left
 * pivot at the fire timing, the second from the right pivot SecondShootDelay later. "Hit" plays on
 * the defender at OnHitStart and again SecondShootDelay after it.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class YellowJacketCombatLeaderShot : RangeCombatShotBase
	{
		public YellowJacketCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			var firstHitStart = OnHitStart;
			var secondHitStart = OnHitStart + Data.Timing["SecondShootDelay"];

			TriggerMessage.PlayPrefab(messages, firstHitStart, Defender, data.Prefab["Hit"]);
			TriggerMessage.PlayPrefab(messages, secondHitStart, Defender, data.Prefab["Hit"]);
		}

		protected override void CreateProjectileMessage(float fireTiming)
		{
			// E.g. a fire timing of 1.0 with a SecondShootDelay of 0.2 puts the right-pivot shot
			// at 1.2, matching the second hit's offset.
			var secondFireTiming = fireTiming + Data.Timing["SecondShootDelay"];

			TriggerPrefab start = Data.Prefab["Start"];
			TriggerPrefab leftPivot = Data.Prefab["LeftPivot"];
			TriggerPrefab rightPivot = Data.Prefab["RightPivot"];
			
			TriggerMessage.PlayPrefabAt(messages, fireTiming, Attacker, start, leftPivot);
			TriggerMessage.PlayPrefabAt(messages, secondFireTiming, Attacker, start, rightPivot);

			TriggerMessage.FireCombatProjectile(messages, fireTiming, Attacker, Defender, this.Data.ProjectileData, leftPivot);
			TriggerMessage.FireCombatProjectile(messages, secondFireTiming, Attacker, Defender, this.Data.ProjectileData, rightPivot);
		}
	}
}
