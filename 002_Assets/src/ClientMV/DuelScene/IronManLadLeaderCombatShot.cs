/*
 * Reuses YellowJacketCombatLeaderShot's twin-pivot shot and adds "Ready" at the left pivot and
 * "ReadyRight" at the right pivot, both at the duration reached after the base constructor.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class IronManLadCombatLeaderShot : YellowJacketCombatLeaderShot
	{
		public IronManLadCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			TriggerMessage.PlayPrefabAt(messages, duration, attacker, data.Prefab["Ready"], data.Prefab["LeftPivot"]);
			TriggerMessage.PlayPrefabAt(messages, duration, attacker, data.Prefab["ReadyRight"], data.Prefab["RightPivot"]);
		}
	}
}
