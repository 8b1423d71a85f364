/*
 * Simplest range leader shot: plays "Start" on the attacker at the current duration and "Hit" on
 * the defender at OnHitStart, and both keys must exist.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class RangeCombatLeaderShot : RangeCombatShotBase
	{
		public RangeCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			TriggerMessage.PlayPrefab(messages, duration, attacker, data.Prefab["Start"]);
			TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
		}
	}
}
