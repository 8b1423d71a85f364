/*
 * Adds an effect highlight on the target slots and a buff message, both at the current duration
 * after any base start effect. It then lengthens the shot by the trigger's Duration, so later
 * shots wait for it.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class NickFurySkillTriggerMessage : PresentationMessageBase
    {
        public Leader Leader;
        public TriggerPresentationData Trigger;
        public List<Slot> Targets;
    }

    /// <summary>
    /// ニックフューリーのリーダースキル
    /// 自分のリソースラインの配置済みキャラクターのATK+X。発動中は自分のデッキからOBJがドロー出来なくなる。（マリガンは可能）
    /// 
    /// 演出時間：全部の演出時間を積み重ねる、最大３秒、
    /// </summary>
    public class NickFuryLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        /// <summary>
        /// Takes targets before the leader, unlike several sibling shots; the leader goes to the
        /// base as from.
        /// </summary>
        public NickFuryLeaderSkillTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Leader from)
            : base(trigger, from)
        {
            // 効果エフェクト
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, EffectBlinkList = targets });

            // バフ
            messages.Add(duration, new NickFurySkillTriggerMessage { Trigger = trigger, Targets = targets });

            duration += trigger.Duration;
        }
    }
}
