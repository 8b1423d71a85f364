/*
 * Plays a leader skill by adding a hit highlight on the target slots and a skill message with
 * leader, trigger and targets, both at the current duration. It then lengthens the shot by the
 * trigger's Duration.
 */
using System.Collections.Generic;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;


namespace ClientMV.DuelScene
{
    public class BlackPantherMWFLeaderSkillTriggerMessage : PresentationMessageBase
    {
        public Leader Leader;
        public TriggerPresentationData Trigger;
        public List<Slot> Targets;
    }
    /// <summary>
    /// ブラックパンサーのリデルスキル演出クラス
    ///
    /// 自分のデッキからドローしたレベルアップ状態で「アベンジャーズ」と判定のつくステージカードが
    /// 自分レストすべてのキャラクターのATK+Xとスタンダメージをいできない効果を付与
    /// 演出可時間：全体積み重ね
    /// </summary>
    public class BlackPantherMWFLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public BlackPantherMWFLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<Slot> targets)
            : base(trigger, leader)
        {
            // 強調エフェクト
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, HitBlinkList = targets });
            // Both messages share one start time, so the highlight and the skill message begin
            // together.
            messages.Add(duration, new BlackPantherMWFLeaderSkillTriggerMessage { Trigger = trigger, Leader = leader, Targets = targets });
            duration += trigger.Duration;
        }
    }
}
