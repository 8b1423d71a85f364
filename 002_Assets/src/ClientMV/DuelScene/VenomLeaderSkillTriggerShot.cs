/*
 * Plays one of two sequences chosen by whether any target slots were passed. With targets it adds
 * the skill message, a highlight and a buff on those slots, then lasts the trigger's Duration.
 * Without targets it highlights the leader, plays the common start effect and the skill message,
 * then plays a hit on the leader's player. Each of these is placed at an offset from the trigger's
 * own timing table.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// げぼくせの元演出
    /// </summary>
    public class VenomLeaderSkillTriggerMessage : PresentationMessageBase
    {
        public Leader Leader;
        public TriggerPresentationData Trigger;
    }

    /// <summary>
    /// ヴェノム（げぼくせ）専用演出
    /// ターンエフェクトとシンバイオート演出の２種を表示する
    /// </summary>
    public class VenomLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        /// <summary>
        /// ヴェノムリーダー専用演出
        /// </summary>
        /// <param name="trigger">使用するリーダースキル</param>
        /// <param name="from">使用するリーダー</param>
        public VenomLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader from, List<Slot> targets)
            : base(trigger, from )
        {
            // A non-empty list picks the slot-based sequence; an empty one picks the leader-only
            // sequence.
            if (targets.Count != 0)
            {
                messages.Add(duration, new VenomLeaderSkillTriggerMessage { Leader = from, Trigger = trigger });

                messages.Add(duration, new TriggerStartEffect { Trigger = trigger, EffectBlinkList = targets });

                // Buff
                messages.Add(duration, new BuffTriggerMessage { Trigger = trigger, Targets = targets });

                duration += trigger.Duration;
            }
            else
            {
                Dictionary<string, float> timing = trigger.TriggerTiming;              

                messages.Add(duration, new TriggerStartLeaderEffect()
                {
                    HitBlinkList = new List<Leader>() { from },
                    Trigger = trigger
                });

                // スキル共通発動演出
                TriggerMessage.PlayLeaderSkillStart(messages, Timing["OnTurnEffectStartTime"], from, trigger);

                // The offset comes from trigger.TriggerTiming, which is separate from the Timing
                // table used just above it.
                messages.Add(timing["OnVenomEffectStartTime"], new VenomLeaderSkillTriggerMessage { Leader = from, Trigger = trigger });

                messages.Add(timing["OnTurnHitStartTime"], new HitLeaderMessage
                {
                    Player = from.PlayerNo,
                    HitEffect = "Prefabs/FX/Eff_Hit",
                });

                // The shot ends at the hit start. For example, OnTurnHitStartTime 1.2 adds 1.2,
                // and the trigger's Duration is not used in this branch.
                duration += timing["OnTurnHitStartTime"];
            }
        }
    }
}
