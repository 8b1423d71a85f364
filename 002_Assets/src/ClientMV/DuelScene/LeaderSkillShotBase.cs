/*
 * Serves as the base for leader skill shots. It adds the shared leader skill start effect before
 * any subclass message, so subclasses schedule theirs after it.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class LeaderSkillShotBase : TriggerShotBase
    {
        /// <summary>
        /// トリガーに対してのベース演出生成
        /// </summary>
        /// <param name="trigger">使用してるトリガー</param>
        public LeaderSkillShotBase(TriggerPresentationData trigger, Leader leader)
            : base(trigger)
        {
            // Skipped when the trigger data turns the common effect off; the start time comes from
            // LeaderCommonEffectStartTime in Timing.
            if( trigger.IsUsingLeaderCommonEffect )
            {
                // スキル共通発動演出
                TriggerMessage.PlayLeaderSkillStart(messages, Timing["LeaderCommonEffectStartTime"], leader, trigger);
            }
        }
    }
}
