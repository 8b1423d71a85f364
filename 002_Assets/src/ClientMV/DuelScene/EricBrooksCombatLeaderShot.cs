/*
 * Skill leader shot whose constructor only queues an EricBrooksCombatLeaderMessage at the current
 * duration. It plays no hit prefab itself and reports AbsorbStartTime as its hit timing.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class EricBrooksCombatLeaderMessage : CombatMessageBase
	{
	}

	public class EricBrooksCombatLeaderShot : SkillCombatShotBase
	{
		public EricBrooksCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			TriggerMessage.CreateCustomMessage<EricBrooksCombatLeaderMessage>(messages, duration, data, attacker, defender);
		}

		public override float GetHitTiming()
		{
			return Timing["AbsorbStartTime"];
		}
	}
}
