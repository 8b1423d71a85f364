/*
 * Leader combat shot that queues its custom combat message at the current duration. It also queues
 * two hit prefabs on the defender at one shared hit start time.
 */
using ClientMV.Data;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class ShockerHomecommingCombatLeaderMessage : CombatMessageBase { }

    public class ShockerHomecommingCombatLeaderShot : SkillCombatShotBase
    {
        public ShockerHomecommingCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
            : base(data, attacker, defender)
        {
            Presentation.TriggerMessage.CreateCustomMessage<ShockerHomecommingCombatLeaderMessage>(messages, duration, data, attacker, defender);

            // Both hit prefabs use the same start time, so they play together.
            Presentation.TriggerMessage.PlayPrefab(messages, Data.Timing["HitStartTime"], defender, data.Prefab["Hit1"]);
            Presentation.TriggerMessage.PlayPrefab(messages, Data.Timing["HitStartTime"], defender, data.Prefab["Hit2"]);
        }

        /// <summary>
        /// Matches the start time of both hit prefabs.
        /// </summary>
        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
