/*
 * Adds a skill message carrying the leader, trigger and a list of card IDs at the current
 * duration. It then extends the shot by the trigger's Duration.
 */
using EvtaRel;
using EvtaRel.Duel;
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;


namespace ClientMV.DuelScene
{
    public class LokiLeaderSkillTriggerMessage : PresentationMessageBase
    {
        public Leader Leader;
        public TriggerPresentationData Trigger;
        /// <summary>
        /// Card IDs, not slots, since this skill shows cards rather than board positions.
        /// </summary>
        public List<int> CardIDList;
    }
    /// <summary>
    /// ロキスキル
    ///毎配置フェイズ開始時、自分のデッキ上から2枚を確認し他方を相手のデッキ上に置く
    /// 演出時間：全体演出開始から演出終了時まで
    /// </summary>
    public class LokiLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public LokiLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<int> cardIDList)
            : base(trigger, leader)
        {
            // スキルの演出
            messages.Add(duration, new LokiLeaderSkillTriggerMessage { Trigger = trigger, Leader = leader, CardIDList = cardIDList });
            duration += trigger.Duration;
        }
    }
}
