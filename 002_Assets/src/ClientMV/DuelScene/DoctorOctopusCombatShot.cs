/*
 * Melee shot that takes the local player's number as an extra constructor argument. It passes that
 * number, together with the data, the attacker slot and the whole defender, in a
 * DoctorOctopusCombatMessage queued at ArmStartTime, and plays "Hit" at OnHitStart.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
	public class DoctorOctopusCombatMessage : PresentationMessageBase
	{
		public CombatPresentationData Data;
		public Slot From;
		public CombatTargetData Defender;
		public PlayerNo MyPlayerNo;
	}

	public class DoctorOctopusCombatShot : MeleeCombatShotBase
	{
		public DoctorOctopusCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender, PlayerNo myPlayerNo)
			: base(data, attacker, defender)
		{
			messages.Add(data.Timing["ArmStartTime"], new DoctorOctopusCombatMessage
			{
				Data = data,
				From = attacker.GetSlot(),
				Defender = defender,
				MyPlayerNo = myPlayerNo,
			});

			TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
		}
	}
}
