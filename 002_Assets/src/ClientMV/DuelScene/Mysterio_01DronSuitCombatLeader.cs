/*
 * Leader combat shot that queues its custom combat message at the current duration. It also queues
 * one hit prefab on the defender at the hit start time, which GetHitTiming reports.
 */
using ClientMV.Data;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class MysterioDronSuitCombatLeaderMessage : CombatMessageBase { }

    public class MysterioDronSuitCombatLeaderShot : SkillCombatShotBase
    {
        public MysterioDronSuitCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            Presentation.TriggerMessage.CreateCustomMessage<MysterioDronSuitCombatLeaderMessage>(messages, duration, data, attacker, defender);
            Presentation.TriggerMessage.PlayPrefab(messages, Data.Timing["HitStartTime"], defender, data.Prefab["Hit"]);
        }

        /// <summary>
        /// Returns the time at which the hit prefab was queued.
        /// </summary>
        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
