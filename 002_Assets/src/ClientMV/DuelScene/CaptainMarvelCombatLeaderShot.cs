/*
 * Range leader shot that plays "StartFire" and "Hand" on the attacker, offsets the attack start by
 * AttackStartTime, and plays "Hit" on the defender at HitStartTime. Its projectile is a
 * CaptainMarvelCombatLeaderMessage aimed at the defender's center, built in the overridable
 * CreateProjectileMessage.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class CaptainMarvelCombatLeaderMessage : PresentationMessageBase
	{
		public Slot From;
		public CombatPresentationData Data;
		public Vector3 TargetPosition;
	}

	public class CaptainMarvelCombatLeaderShot : RangeCombatShotBase
	{
		public CaptainMarvelCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			TriggerMessage.PlayPrefab(messages, data.Timing["EffectStartTime"], attacker, data.Prefab["StartFire"]);
			TriggerMessage.PlayPrefab(messages, data.Timing["HandStartTime"], attacker, data.Prefab["Hand"]);

			// Adds to the inherited AttackStartTime rather than replacing it.
			AttackStartTime += data.Timing["AttackStartTime"];

			TriggerMessage.PlayPrefab(messages, data.Timing["HitStartTime"], defender, data.Prefab["Hit"]);
		}

		protected override void CreateProjectileMessage(float startTime)
		{
			messages.Add(startTime, new CaptainMarvelCombatLeaderMessage
			{
				From = Attacker.GetSlot(),
				Data = Data,
				TargetPosition = Defender.GetCenterPosition()
			});
		}

		public override float GetHitTiming()
		{
			return Data.Timing["HitStartTime"];
		}
	}
}
