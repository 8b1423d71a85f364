/*
 * Adds a hit highlight on the target slots and a skill message with trigger, targets and leader,
 * both at the current duration after any base start effect. It then extends the shot by the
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
    public class ThorLeaderSkillTriggerMessage : PresentationMessageBase
    {
        public Leader Leader;
        public TriggerPresentationData Trigger;
        public List<Slot> Targets;
    }

    /// <summary>
    /// ソーのリーダースキル
    /// 毎ターン最初の相手の配置済みキャラクターへの攻撃の後に
    /// そのキャラクターにダメージX、スタンを付与
    /// 
    /// 演出時間：全部の演出時間を積み重ねる、最大３秒
    /// </summary>
    public class ThorLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public ThorLeaderSkillTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Leader leader)
            : base(trigger, leader)
        {
            // デバフと同様
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, HitBlinkList = targets });

            // Starts together with the hit blink because both use the current duration.
            messages.Add(duration, new ThorLeaderSkillTriggerMessage { Trigger = trigger, Targets = targets, Leader = leader});

            duration += trigger.Duration;
        }
    }
}
