/*
 * Builds a leader combat shot that queues one trigger message at the effect start time. The
 * message carries the attacker's slot, the defender and the full presentation data. The shot then
 * lasts the data's duration, and its hit timing is derived from the stone shooting timings.
 */
using ClientMV.Data;
using EvtaRel.Duel.Execution;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class EbonyMawInfinityWarCombatLeaderTriggerMessage : Presentation.PresentationMessageBase
    {
        public Slot From;
        public CombatPresentationData Data;
        public CombatTargetData Defender;
    }

    public class EbonyMawInfinityWarCombatLeaderShot : SkillCombatShotBase
    {
        public EbonyMawInfinityWarCombatLeaderShot (CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            // This local shadows the inherited Timing and reads the timing table straight from the
            // passed data.
            var Timing = data.Timing;

            messages.Add(Timing["EffectStartTime"], new EbonyMawInfinityWarCombatLeaderTriggerMessage ()
            {
                From = attacker.GetSlot (),
                Defender = defender,
                Data = data
            });

            this.duration += data.Duration;
        }

        /// <summary>
        /// Worked example: with StoneShootStartTime 1.0 and ShootDelay 0.2, the hit timing is 1.0 +
        /// 5 × 0.2 = 2.0.
        /// </summary>
        public override float GetHitTiming()
        {
            return Data.Timing["StoneShootStartTime"] + 5f * Data.Timing["ShootDelay"]; // 5장에 대한 프리젠테이션을 마치는 시점 전에 DecreateHP를 끝내준다
        }
    }

}
