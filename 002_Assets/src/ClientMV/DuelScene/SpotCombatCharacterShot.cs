/*
 * Builds a melee Spot character attack. A SpotCombatCharacterMessage linking the attacker's and
 * defender's slots is queued at HandStartTime, then a hit effect plays on the defender at
 * HitStartTime, which is also the reported hit moment.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class SpotCombatCharacterMessage : PresentationMessageBase
    {
        public Slot From;
        /// <summary>
        /// Holds the defender's slot, not a world position.
        /// </summary>
        public Slot Target;
        public CombatPresentationData Data;
    }

    public class SpotCombatCharacterShot : MeleeCombatShotBase
    {
        public SpotCombatCharacterShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            messages.Add(data.Timing["HandStartTime"],new SpotCombatCharacterMessage
            {
                From = attacker.GetSlot(),
                Target = defender.GetSlot(),
                Data = data
            });
            TriggerMessage.PlayPrefab(messages, data.Timing["HitStartTime"], defender, data.Prefab["Hit"]);
        }
        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
