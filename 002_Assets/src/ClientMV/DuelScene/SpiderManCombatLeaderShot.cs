/*
 * Combat shot that plays the hit prefab on the defender at HitStartTime. It also sends a web shot
 * from the attacker's slot toward the defender's centre at the current offset, then extends the
 * shot by data.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class SpiderManCombatLeaderShot : SkillCombatShotBase
	{
		public SpiderManCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			messages.Add(data.Timing["HitStartTime"],
				new PlayTriggerPrefabMessage()
				{
					Target = Defender,
					Prefab = data.Prefab["Hit"],
				});

			messages.Add(duration, new WebShootCombatLeaderMessage()
			{
				From = Attacker.GetSlot(),
				Data = Data,
				TargetPosition = Defender.GetCenterPosition(),
			});

			duration += data.Duration;
		}

		/// <summary>
		/// Uses the same HitStartTime key as the hit prefab above, so the reported hit matches the
		/// effect.
		/// </summary>
		public override float GetHitTiming() => Data.Timing["HitStartTime"];
	}
}
