/*
 * Schedules the EbonyMaw leader skill as three effects, lengthens the timeline by the skill's
 * Duration, and reports HitStartTime as the hit moment.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class EbonyMawCombatLeaderShot : SkillCombatShotBase
    {
        public EbonyMawCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            var prefab = data.Prefab;
            var timing = data.Timing;

            // The start effect plays on the attacker, placed by the Pivot prefab entry.
            TriggerMessage.PlayPrefabAt(messages, timing["EffectStartTime"], attacker, prefab["Start"], prefab["Pivot"]);
            // Hit1 at HypnosisStartTime and Hit2 at HitStartTime play on the defender as two
            // separate stages.
            TriggerMessage.PlayPrefab(messages, timing["HypnosisStartTime"], defender, prefab["Hit1"]);
            TriggerMessage.PlayPrefab(messages, timing["HitStartTime"], defender, prefab["Hit2"]);
            duration += data.Duration;
        }
        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
