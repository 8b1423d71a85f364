/*
 * Melee shot that queues a CarnageCombatMessage with the attacker slot and data at
 * TentacleStartTime, an absolute table time rather than the current duration, and plays "Hit" on
 * the defender at OnHitStart.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class CarnageCombatMessage : PresentationMessageBase
	{
		public Slot From;
		public CombatPresentationData Data;
	}

	public class CarnageCombatShot : MeleeCombatShotBase
	{
		public CarnageCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			messages.Add(data.Timing["TentacleStartTime"], new CarnageCombatMessage
			{
				From = attacker.GetSlot(),
				Data = data,
			});

			TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
		}
	}
}
