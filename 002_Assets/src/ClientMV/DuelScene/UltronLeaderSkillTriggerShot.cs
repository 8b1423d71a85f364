/*
 * Adds an effect highlight on the target slots and a skill message with leader, trigger and
 * targets at the current duration. It then extends the shot by the trigger's Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class UltronLeaderSkillTriggerMessage : PresentationMessageBase
    {
        public Leader Leader;
        public TriggerPresentationData Trigger;
        public List<Slot> Targets;
    }

    /// <summary>
    /// ウルトロンスキル
    /// コンティニューまで、ウルトロンの元々のRCSSSのRとCがプラスX、他のオブジェの数値がマイナスX
    /// 演出時間：全部の演出時間を積み重ねる、最大３秒
    /// </summary>
    public class UltronLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public UltronLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<Slot> targets)
            : base(trigger, leader)
        {
            // デバフと同様
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, EffectBlinkList = targets });

            // Starts together with the effect blink, since both use the current duration.
            messages.Add(duration, new UltronLeaderSkillTriggerMessage { Trigger = trigger, Leader = leader, Targets = targets });

            duration += trigger.Duration;
        }
    }
}
