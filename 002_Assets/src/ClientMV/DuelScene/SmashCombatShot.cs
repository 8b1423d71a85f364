/*
 * Builds a melee smash. A speed-line effect runs from the attacker toward the defender, a
 * HulkCombatOnHitMessage is queued at SwingStartTime, and every prefab whose key contains Hit
 * plays on the defender at the base hit time.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SmashCombatShot : MeleeCombatShotBase
    {
        public SmashCombatShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {

            TriggerMessage.PlayPrefab(messages, Timing["SpeedlineStartTime"],
                attacker, Prefab["Speedline"], obj =>
                {
                    var slotTransform = attacker.GetSlot().transform;
                    var point = defender.GetTargetPosition();
                    EffectRotationHelper.Process(obj, slotTransform.position, point);
                });

            messages.Add(data.Timing["SwingStartTime"],new HulkCombatOnHitMessage
            {
               From = attacker.GetSlot(),
               TargetPosition = defender.GetTargetPosition(),
               Data = data
            });

            foreach (var hit in data.Prefab.Keys)
            {
                // The match is ordinal and case-sensitive: Hit, Hit2 and BigHit all match, hit
                // does not, and all matches start together.
                if (hit.Contains("Hit"))
                {
                    TriggerMessage.PlayPrefab(messages, OnHitStart, Defender, data.Prefab[hit]);
                }
            }
        }
    }
}
