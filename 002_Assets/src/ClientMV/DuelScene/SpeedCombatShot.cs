/*
 * Melee attack preceded by a Start effect textured for the attacker and a speed line aimed from
 * attacker to defender, with a Hit prefab played on the defender.
 */
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class SpeedCombatShot : MeleeCombatShotBase
    {
        public SpeedCombatShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], attacker, Prefab["Start"], obj =>
            {
                MainTextureTargetContainer.Apply(obj, attacker.Name, "billboard");
            });
            
            TriggerMessage.PlayPrefab(messages, Timing["SpeedlineStartTime"], attacker, Prefab["Speedline"], obj =>
            {
                // These positions are read when the effect spawns.
                var startPosition = attacker.GetTargetPosition();
                var endPosition = defender.GetTargetPosition();

                var helper = obj.GetComponent<EffectRotationHelper>();
                helper.Process(startPosition, endPosition);
            });

            TriggerMessage.PlayPrefab(messages, OnHitStart, defender, Prefab["Hit"]);

            // Adding to the zero default assigns this value once. That delays the melee motion,
            // and the derived hit and return times, by the same amount.
            AttackStartTime += Timing["AttackStartTime"];
        }
    }
}
