/*
 * Extends DefaultMeleeCombat by playing a "Claw" effect on the defender HitDelay after OnHitStart,
 * then orienting it with EffectRotationHelper from attacker to defender.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class ClawCombatShot : DefaultMeleeCombat
	{
		public ClawCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			var hitDelay = OnHitStart + data.Timing["HitDelay"];
			TriggerMessage.PlayPrefab(messages, hitDelay, defender, Prefab["Claw"],
				obj =>
				{
					var effectHelper = obj.GetComponent<EffectRotationHelper>();
					if (effectHelper == null)
						return;

					var attackerPivot = attacker.GetTargetPosition();
					var defenderPivot = defender.GetTargetPosition();
					// Angles strictly between 30 and 170 map to 180 and all others to 0; e.g. 90
					// gives 180, while exactly 30 gives 0.
					effectHelper.Process(attackerPivot, defenderPivot, (float angle) => angle > 30F && angle < 170F ? 180F : 0F);
				});
		}
	}
}
