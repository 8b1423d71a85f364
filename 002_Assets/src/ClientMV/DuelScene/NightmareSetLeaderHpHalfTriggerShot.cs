/*
 * Plays a leader skill aimed from one leader at another. It adds a message naming both leaders and
 * the trigger at the current duration, then extends the shot by the trigger's Duration.
 */
using DG.Tweening;
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Presentation;
using ClientMV.Data;
using System;
using ClientMV;
using Melvezo;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 発動メッセージ
    /// </summary>
    public class NightmareSetLeaderHpHalfTriggerMessage : PresentationMessageBase
    {
        public Leader From;
        public Leader Target;
        public TriggerPresentationData Trigger;
    }

    /// <summary>
    /// ナイトメアのリーダースキル演出
    /// 自分のプレイヤーライフが相手よりも少ない場合
    /// 相手プレイヤーの合計ダメージが、自分プレイヤーの合計ダメージの半分になる。
    /// </summary>
    public class NightmareSetLeaderHpHalfTriggerShot : LeaderSkillShotBase
    {
        public NightmareSetLeaderHpHalfTriggerShot(TriggerPresentationData trigger, Leader from, Leader target)
            : base(trigger, from)
        {
            // From and Target are separate leaders, so the receiver can show the effect travelling
            // from one side to the other.
            messages.Add(duration, new NightmareSetLeaderHpHalfTriggerMessage { Trigger = trigger, From = from, Target = target });

            duration += trigger.Duration;
        }
    }
}
