/*
 * Skill leader shot that queues an ElectroCombatLeaderMessage at the current duration, plays "Hit"
 * on the defender at ShootStartTime, and lengthens duration by data.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class ElectroCombatLeaderMessage : CombatMessageBase
	{
	}

	public class ElectroCombatLeaderShot : SkillCombatShotBase
	{
		public ElectroCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			TriggerMessage.CreateCustomMessage<ElectroCombatLeaderMessage>(messages, duration, data, attacker, defender);
			TriggerMessage.PlayPrefab(messages, Timing["ShootStartTime"], defender, Prefab["Hit"]);

			duration += data.Duration;
		}

		/// <summary>
		/// Reports HitStartTime, not the ShootStartTime used for the hit prefab.
		/// </summary>
		public override float GetHitTiming()
		{
			return Timing["HitStartTime"];
		}
	}
}
