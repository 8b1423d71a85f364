/*
 * Melee shot: queues a RhinoTriggerMessage_Remake at the current duration with the attacker slot,
 * the timing and prefab tables and the defender position, then plays "Hit" on the defender at
 * OnHitStart.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class AbombCombatShot : MeleeCombatShotBase
	{
		public AbombCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			messages.Add(duration, new RhinoTriggerMessage_Remake
			{
				From = attacker.GetSlot(),
				Timing = Data.Timing,
				Prefab = Data.Prefab,
				MoveTargetPosition = defender.GetTargetPosition()
			});

			AttackStartTime = data.Timing["AttackStartTime"];

			TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
		}
	}
}
