/*
 * Adds one message carrying only the trigger at the current duration and extends the shot by the
 * trigger's Duration, after any base start effect.
 */
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class WaspLeaderSkillTriggerMessage : PresentationMessageBase
    {
        public TriggerPresentationData Trigger;
    }

    /// <summary>
    /// ワスプのリーダースキル
    /// 自分の配置済みキャラクター全体のATKとHPにプラスX。（XはHPの数字にも使われる）
    /// 自分のハンドにレベルアップ中のキャラクターがいる間、自分のワスプのATKとHPにプラスX
    /// 
    /// 演出時間：リーダーダイスの演出なので変化なし
    /// </summary>
    public class WaspLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public WaspLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader)
            : base(trigger, leader)
        {
            messages.Add(duration, new WaspLeaderSkillTriggerMessage { Trigger = trigger });

            duration += trigger.Duration;
        }
    }
}
