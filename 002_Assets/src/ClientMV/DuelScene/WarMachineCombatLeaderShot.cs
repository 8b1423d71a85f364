/*
 * Range leader shot whose projectile step is replaced by a WarMachineCombatMessage created at the
 * fire timing with the shot's data, attacker and defender.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class WarMachineCombatMessage : CombatMessageBase
	{
	}

	public class WarMachineCombatLeader : RangeCombatShotBase
	{
		public WarMachineCombatLeader(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
		}

		protected override void CreateProjectileMessage(float fireTiming)
		{
			TriggerMessage.CreateCustomMessage<WarMachineCombatMessage>(messages, fireTiming, Data, Attacker, Defender);
		}
	}
}
