/*
 * Adds an effect highlight on the target slots and a buff message at the current duration. It
 * plays the BillboardStart prefab on each target at BillboardStartTime and extends the shot by the
 * trigger's Duration.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class DoctorStarangeLeaderSkillTriggerMessage : PresentationMessageBase
    {
        public Leader Leader;
        public TriggerPresentationData Trigger;
    }

    /// <summary>
    /// ドクターストレンジスキル演出
    /// 自分のターン開始時に一緒の列にいる自分のキャラすべてのATK＋Ｘ
    /// </summary>
    public class DoctorStarangeLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public DoctorStarangeLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<Slot> targets)
            : base(trigger, leader)
        {
            //効果エフェクト
            messages.Add(duration, new TriggerStartEffect() { Trigger = trigger, EffectBlinkList = targets });

            //Buff
            messages.Add(duration, new DoctorStarangeLeaderSkillTriggerMessage { Trigger = trigger, Leader = leader });

            // スキャン
            TriggerMessage.PlayPrefab(messages, Timing["BillboardStartTime"], targets, Prefab["BillboardStart"]);

            // The shot length comes from trigger.Duration alone; the BillboardStartTime offset
            // does not add to it.
            duration += trigger.Duration;
        }
    }
}
