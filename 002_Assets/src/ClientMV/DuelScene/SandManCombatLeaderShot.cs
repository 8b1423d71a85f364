/*
 * Builds the SandMan melee leader attack. The Slash prefab plays on the attacker at
 * EffectStartTime, turned toward the defender, and a hit effect plays on the defender at the base
 * melee hit time.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SandManCombatLeaderShot : MeleeCombatShotBase
    {
        public SandManCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender): base(data, attacker, defender)
        {
            // The slash is timed by EffectStartTime, not SlashStartTime.
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"],
                attacker, Prefab["Slash"], (obj) =>
                {
                    var from = attacker.GetSlot().transform.position;
                    var to = defender.GetTargetPosition();
                    var angle = TriggerPrefabHelper.CalculateXZPlaneAngle(from, to);
                    TransformSelector.Apply(obj, angle);
                });
           
            TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
        }
    }
}
