/*
 * Adds one message that aims the skill at leaders rather than slots, placed at the current
 * duration after any base start effect. It then extends the shot by the trigger's Duration.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;


namespace ClientMV.DuelScene
{
    public class HelaLeaderSkillTriggerMessage : PresentationMessageBase
    {
        public  Leader Leader;
        public TriggerPresentationData Trigger;
        /// <summary>
        /// Holds leaders instead of slots; the constructor passes its list through as is.
        /// </summary>
        public List<Leader> LeaderTargets;
    }
    /// <summary>
    /// ヘラスキル
    /// 敵のドローカード枚数がハンドの枚数を超えた分ダメージ
    /// 
    /// 演出可時間：連続に時間を足す
    /// </summary>
    public class HelaLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public HelaLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader ,List<Leader> targets)
            : base(trigger, leader)
        {
            messages.Add(duration, new HelaLeaderSkillTriggerMessage { Leader = leader, Trigger = trigger, LeaderTargets = targets });

            duration += trigger.Duration;
        }
    }
}
