/*
 * Skill shot that queues a DestroyerCombatMessage at ShootStartTime aimed at the defender's
 * center, plays "Hit" on the defender at HitStartTime, and reports HitStartTime as the hit timing.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class DestroyerCombatMessage : PresentationMessageBase
	{
		public Slot From;
		public CombatPresentationData Data;
		public Vector3 TargetPosition;
	}

	public class DestroyerCombatShot : SkillCombatShotBase
	{
		public DestroyerCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			// Scheduled at an absolute table time rather than after the current duration.
			messages.Add(data.Timing["ShootStartTime"], new DestroyerCombatMessage
			{
				From = attacker.GetSlot(),
				TargetPosition = defender.GetCenterPosition(),
				Data = data
			});

			TriggerMessage.PlayPrefab(messages, data.Timing["HitStartTime"], defender, data.Prefab["Hit"]);
		}

		public override float GetHitTiming()
		{
			return Data.Timing["HitStartTime"];
		}
	}
}
