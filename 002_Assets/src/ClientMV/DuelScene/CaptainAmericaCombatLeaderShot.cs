/*
 * Range leader shot that queues a CaptainAmericaCombatLeaderMessage at ShieldStartTime. The
 * overridden CreateProjectileMessage adds no messages, and the hit is reported at HitStartTime.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class CaptainAmericaCombatLeaderMessage : CombatMessageBase
	{
	}

	public class CaptainAmericaCombatLeaderShot : RangeCombatShotBase
	{
		public CaptainAmericaCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			TriggerMessage.CreateCustomMessage<CaptainAmericaCombatLeaderMessage>(messages, Timing["ShieldStartTime"], data, attacker, defender);
		}

		protected override void CreateProjectileMessage(float startTime)
		{
			//no projectile
		}

		public override float GetHitTiming()
		{
			return Timing["HitStartTime"];
		}
	}
}
