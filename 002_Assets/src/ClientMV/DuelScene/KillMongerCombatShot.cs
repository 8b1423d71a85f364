/*
 * Builds the KillMonger melee attack. A Slash prefab plays on the attacker at SlashStartTime,
 * rotated toward the defender, then a Hit prefab plays on the defender at HitStartTime.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class KillMongerCombatShot : MeleeCombatShotBase
    {
        public KillMongerCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefab(messages, Timing["SlashStartTime"],
                attacker, Prefab["Slash"], (obj) =>
                {
                    var from = attacker.GetSlot().transform.position;
                    var to = defender.GetTargetPosition();
                    // The angle is taken in the XZ plane from the attacker's slot position to the
                    // defender's target point, inside the spawn callback.
                    var angle = TriggerPrefabHelper.CalculateXZPlaneAngle(from, to);
                    TransformSelector.Apply(obj, angle);
                });
           
            TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], defender, data.Prefab["Hit"]);
        }
    }
}
