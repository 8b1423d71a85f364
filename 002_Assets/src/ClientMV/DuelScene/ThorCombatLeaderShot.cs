/*
 * Skill leader shot that queues a ThorCombatLeaderMessage at the current duration and plays
 * "HitEffect" on the defender at HitEffectStartTime. It reports that time as its hit and extends
 * duration by data.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class ThorCombatLeaderShot : SkillCombatShotBase
	{
		public ThorCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			TriggerMessage.CreateCustomMessage<ThorCombatLeaderMessage>(messages, duration, data, attacker, defender);
			TriggerMessage.PlayPrefab(messages, Timing["HitEffectStartTime"], defender, Prefab["HitEffect"]);

			duration += data.Duration;
		}

		public override float GetHitTiming()
		{
			return Timing["HitEffectStartTime"];
		}
	}
}
