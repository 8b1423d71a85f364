/*
 * Schedules the Shocker leader skill. A custom combat message starts at the current timeline end,
 * and a hit effect plays on the defender at HitStartTime, which is also the reported hit moment.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class ShockerCombatLeaderMessage : CombatMessageBase
    {
    }

    public class ShockerCombatLeaderShot : SkillCombatShotBase
    {
        public ShockerCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            // The timeline length is not extended here.
            TriggerMessage.CreateCustomMessage<ShockerCombatLeaderMessage>(messages, duration, data, attacker, defender);
            TriggerMessage.PlayPrefab(messages, Data.Timing["HitStartTime"], defender, data.Prefab["Hit"]);
        }

        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
