/*
 * Schedules the BlackMamba leader skill. A custom message starts at the current end of the
 * timeline, and two hit effects start together on the defender at HitStartTime.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class BlackMambaCombatLeaderMessage : CombatMessageBase
    {
    }

    public class BlackMambaCombatLeaderShot : SkillCombatShotBase
    {
        public BlackMambaCombatLeaderShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            TriggerMessage.CreateCustomMessage<BlackMambaCombatLeaderMessage>(messages, duration, data, attacker, defender);
            // Both hit prefabs share one start time, so they play layered rather than one after
            // the other.
            TriggerMessage.PlayPrefab(messages, data.Timing["HitStartTime"], defender, data.Prefab["Hit"]);
            TriggerMessage.PlayPrefab(messages, data.Timing["HitStartTime"], defender, data.Prefab["Hit2"]);
            duration += data.Duration;
        }

        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
