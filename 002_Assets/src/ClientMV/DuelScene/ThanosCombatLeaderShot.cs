/*
 * Schedules the Thanos leader skill. A custom combat message starts at the current timeline end,
 * and a hit effect plays on the defender at HitStartTime, also returned as the hit moment.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class ThanosCombatLeaderMessage : CombatMessageBase
    {
    }

    public class ThanosCombatLeaderShot : SkillCombatShotBase
    {
        public ThanosCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            // The timeline length stays as the base constructor set it.
            TriggerMessage.CreateCustomMessage<ThanosCombatLeaderMessage>(messages, duration, data, attacker, defender);
            TriggerMessage.PlayPrefab(messages, Data.Timing["HitStartTime"], defender, data.Prefab["Hit"]);
        }

        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
