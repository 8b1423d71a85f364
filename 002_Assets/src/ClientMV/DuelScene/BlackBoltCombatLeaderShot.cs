/*
 * Schedules the BlackBolt leader skill as one custom combat message and reports the configured
 * HitStartTime as the moment the hit lands.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class BlackBoltCombatLeaderMessage : CombatMessageBase
    {
    }

    public class BlackBoltCombatLeaderShot : SkillCombatShotBase
    {
        public BlackBoltCombatLeaderShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            TriggerMessage.CreateCustomMessage<BlackBoltCombatLeaderMessage>(messages, duration, data, attacker, defender);
            // Lengthens the shot past the message start; for example, a start of 0.5 plus a
            // Duration of 1.2 gives 1.7.
            duration += data.Duration;
        }

        public override float GetHitTiming()
        {
            return Timing["HitStartTime"];
        }
    }
}
