/*
 * Melee shot that plays "Start" twice at EffectStartTime, once at each of the attacker's left and
 * right pivots, then adds AttackStartTime. At SlashStartTime it plays "Slash", oriented by the
 * XZ-plane angle from attacker to defender. It plays "Hit1" and "Hit2" together on the defender at
 * HitStartTime, the same time GetHitTiming returns.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
	public class GamoraBlackVoltexCombatShot : MeleeCombatShotBase
	{
		public GamoraBlackVoltexCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			Dictionary<string, TriggerPrefab> prefab = data.Prefab;
			Dictionary<string, float> timing = data.Timing;

			TriggerMessage.PlayPrefabAt(messages, timing["EffectStartTime"], attacker, prefab["Start"], prefab["LeftPivot"]);
			TriggerMessage.PlayPrefabAt(messages, timing["EffectStartTime"], attacker, prefab["Start"], prefab["RightPivot"]);

			AttackStartTime += timing["AttackStartTime"];

			TriggerMessage.PlayPrefab(messages, Timing["SlashStartTime"], attacker, Prefab["Slash"],
				obj =>
				{
					var attackerPivot = attacker.GetSlot().transform.position;
					var defenderPivot = defender.GetTargetPosition();

					// The angle starts from the slot's world position, not its target position,
					// and is applied to the spawned object through TransformSelector.
					var angle = TriggerPrefabHelper.CalculateXZPlaneAngle(attackerPivot, defenderPivot);
					TransformSelector.Apply(obj, angle);
				});

			TriggerMessage.PlayPrefab(messages, timing["HitStartTime"], defender, prefab["Hit1"]);
			TriggerMessage.PlayPrefab(messages, timing["HitStartTime"], defender, prefab["Hit2"]);
		}

		public override float GetHitTiming()
		{
			return Data.Timing["HitStartTime"];
		}
	}
}
