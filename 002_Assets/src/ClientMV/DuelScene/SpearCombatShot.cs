/*
 * Builds a melee spear attack. The Spear prefab spawns on the attacker at SpearStartTime, rotated
 * toward the defender's target point, and a hit effect plays on the defender at the base melee hit
 * time.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class SpearCombatShot : MeleeCombatShotBase
    {
        public SpearCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefab(
                messages,
                Timing["SpearStartTime"],
                attacker,
                Prefab["Spear"],
                (obj) =>
                {
                    Transform slotTransform = attacker.GetSlot().transform;
                    var point = defender.GetTargetPosition();
                    EffectRotationHelper.Process(obj, slotTransform.position, point, (angle) =>
                    {
                        // Adds 90 to the angle computed from the slot to the target; for example,
                        // 30 becomes 120.
                        return angle + 90;
                    });
                });
            
            TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
        }
    }
}
