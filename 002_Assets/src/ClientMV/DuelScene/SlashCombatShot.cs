/*
 * Melee shot that, when "Start" exists, plays it at EffectStartTime (0 if absent) at an optional
 * "StartPivot", then adds AttackStartTime. At SlashStartTime it plays "Slash", oriented by the
 * XZ-plane angle from the attacker slot to the defender, and plays "Hit" at OnHitStart.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;

namespace ClientMV.DuelScene
{
	public class SlashCombatShot : MeleeCombatShotBase
	{
		public SlashCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			if (Prefab.ContainsKey("Start"))
			{
				TriggerMessage.PlayPrefabAt(messages, Timing.GetOrDefault("EffectStartTime", 0.0f), attacker, Prefab["Start"], Prefab.GetOrDefault("StartPivot", null));
			}

			AttackStartTime += Timing.GetOrDefault("AttackStartTime", 0.0f);

			// SlashStartTime is required; unlike the other timings here it has no default.
			TriggerMessage.PlayPrefab(messages, Timing["SlashStartTime"], attacker, Prefab["Slash"],
				obj =>
				{
					var attackerPivot = attacker.GetSlot().transform.position;
					var defenderPivot = defender.GetTargetPosition();

					var angle = TriggerPrefabHelper.CalculateXZPlaneAngle(attackerPivot, defenderPivot);
					TransformSelector.Apply(obj, angle);
				});

			TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
		}
	}
}
