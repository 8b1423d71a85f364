/*
 * Melee character attack that plays a slash effect on the attacker at OnHitStart, turned toward
 * the defender, and two hit effects on the defender after an additional HitDelay.
 */
using UnityEngine;
using ClientMV.Presentation;
using ClientMV.Data;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// トールの近距離攻撃(キャラ攻撃)
        /// </summary>
        public class ThorCombatCharacterShot : MeleeCombatShotBase
        {
            public ThorCombatCharacterShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
            {
                TriggerMessage.PlayPrefab(messages, OnHitStart, attacker, Prefab["Slash"],
                (obj) =>
                {
                    // Runs on the spawned slash object. Its Y angle is the XZ-plane angle from the
                    // attacker slot's position to the defender's target position, both read when
                    // the object is created rather than when the shot is built.
                    var transform = attacker.GetSlot().transform;
                    var fromPosition = transform.position;
                    var targetPosition = defender.GetTargetPosition();
                    var attackAngleY = TriggerPrefabHelper.CalculateXZPlaneAngle(fromPosition, targetPosition);
                    TransformSelector.Apply(obj, attackAngleY);
                });

                var effectStartTime = OnHitStart + Timing["HitDelay"];
                TriggerMessage.PlayPrefab(messages, effectStartTime, defender, Prefab["Hit1"]);
                TriggerMessage.PlayPrefab(messages, effectStartTime, defender, Prefab["Hit2"]);
            }
        }
    }
}
