/*
 * Builds a Venom melee attack. A start effect plays on the attacker and is applied to the
 * attacker's character under the billboard key, the attack start is delayed, and a hit effect
 * plays on the defender.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class VenomCombatShot : MeleeCombatShotBase
    {
        public VenomCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"],
                attacker, Prefab["Start"],
                (obj) =>
                {
                    MainTextureTargetContainer.Apply(obj, attacker.GetSlot().Character, "billboard");
                });
            // Added to the base value, so it delays the attack start rather than replacing it.
            AttackStartTime += data.Timing["AttackStartTime"];
            TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
        }
    }
}
