/*
 * Adds one message carrying the leader, trigger and target slots at the shot's current duration,
 * after any common start effect added by the base class. It then extends the shot by the trigger's
 * Duration, so whatever follows this shot starts after the skill has had its full time.
 */
using System.Collections.Generic;
using DG.Tweening;
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Presentation;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 発動メッセージ
    /// </summary>
    public class BlackPantherLeaderSkillTriggerMessage : PresentationMessageBase
    {
        public Leader Leader;
        public TriggerPresentationData Trigger;
        public List<Slot> Targets;
    }

    /// <summary>
    /// ターン開始時ブラックパンサーのリーダースキル演出
    /// 自分の配置済みキャラクター全体のATKがプラスX
    /// </summary>
    internal class BlackPantherLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        /// <summary>
        /// ブラックパンサーリーダースキル演出ショット
        /// </summary>
        /// <param name="trigger"></param>
        /// <param name="leader"></param>
        /// <param name="targets"></param>
        public BlackPantherLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<Slot> targets)
            : base(trigger, leader)
        {
            // Targets is stored by reference, so the receiver of the message sees the caller's
            // list itself.
            messages.Add(duration, new BlackPantherLeaderSkillTriggerMessage { Trigger = trigger, Leader = leader, Targets = targets });

            duration += trigger.Duration;
        }
    }
}
