/*
 * Schedules the Spot leader skill. A custom combat message starts at the current timeline end, and
 * a hit effect plays on the defender at HitStartTime, also returned as the hit moment.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SpotCombatLeaderMessage : CombatMessageBase
    {
    }

    public class SpotCombatLeaderShot : SkillCombatShotBase
    {
        public SpotCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            // The timeline length stays as the base constructor set it.
            TriggerMessage.CreateCustomMessage<SpotCombatLeaderMessage>(messages, duration, data, attacker, defender);
            TriggerMessage.PlayPrefab(messages, Data.Timing["HitStartTime"], defender, data.Prefab["Hit"]);
        }

        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
