/*
 * SlashCombatShot that also queues "Start" on the attacker at EffectStartTime, with both keys
 * required here.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class SurturCombatShot : SlashCombatShot
	{
		public SurturCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], attacker, Prefab["Start"]);
		}
	}
}
