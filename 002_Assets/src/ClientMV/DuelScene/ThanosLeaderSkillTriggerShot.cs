/*
 * Adds a hit highlight on the target slots and a skill message with trigger, targets and leader,
 * both at the current duration after any base start effect. It then lengthens the shot by the
 * trigger's Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class ThanosLeaderSkillTriggerMessage : PresentationMessageBase
    {
        public Leader Leader;
        public TriggerPresentationData Trigger;
        public List<Slot> Targets;
    }

    /// <summary>
    /// タノスのリーダースキル
    /// 毎ターン終了時、スタン状態の自分の配置済みキャラクターのレベルアップ中
    /// ATKプラスX、撃破アップ、狙撃付与 
    /// 演出時間：全部の演出時間を積み重ねる、最大３秒
    /// </summary>    
    public class ThanosLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public ThanosLeaderSkillTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Leader leader)
            : base(trigger, leader)
        {
            // デバフと同様
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, HitBlinkList = targets });

            // Sharing the highlight's start time, the message begins together with the blink on
            // the same slots.
            messages.Add(duration, new ThanosLeaderSkillTriggerMessage { Trigger = trigger, Targets = targets, Leader = leader });

            duration += trigger.Duration;
        }
    }
}
