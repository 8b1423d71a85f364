/*
 * Schedules the Quake leader skill as a custom combat message at the current end of the timeline,
 * and lengthens the timeline by the skill's Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class QuakeCombatLeaderMessage : CombatMessageBase
    {
    }

    public class QuakeCombatLeaderShot : SkillCombatShotBase
    {
        public QuakeCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            TriggerMessage.CreateCustomMessage<QuakeCombatLeaderMessage>(messages, duration, data, attacker, defender);
            duration += data.Duration;
        }

        public override float GetHitTiming()
        {
            // The hit moment comes from the data, not from the message start.
            return Data.Timing["HitStartTime"];
        }
    }
}
