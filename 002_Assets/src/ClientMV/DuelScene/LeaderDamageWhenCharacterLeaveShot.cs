/*
 * Defines two trigger shots for leader damage when a character leaves. The start shot only
 * announces the trigger and reserves a short pause. The damage shot sends the source slot and the
 * damaged leader, then lasts for the trigger's own configured duration.
 */
using ClientMV.DuelScene;
using ClientMV.Data;
using ClientMV.Presentation;
using DG.Tweening;
using UnityEngine;
using EvtaRel.Duel;


namespace ClientMV.DuelScene
{
    public class LeaderDamageWhenCharacterLeaveMessage_Start : PresentationMessageBase
    {
        public TriggerPresentationData Trigger;
    }

    public class LeaderDamageWhenCharacterLeaveShot_Start : TriggerShotBase
    {
        public LeaderDamageWhenCharacterLeaveShot_Start(TriggerPresentationData trigger)
            : base(trigger)
        {
            messages.Add(duration, new LeaderDamageWhenCharacterLeaveMessage_Start
            {
                Trigger = trigger
            });

            duration += 0.1f; // 무한루프 돌 때 비주얼 없이 순식간에 처리되는 것 방지
        }
    }

    /// <summary>
    /// Carries the slot the damage comes from and the leader receiving it, alongside the trigger
    /// data.
    /// </summary>
    public class LeaderDamageWhenCharacterLeaveMessage_OnDamage : PresentationMessageBase
    {
        public TriggerPresentationData Trigger;
        public Slot From;
        public Leader Leader;
    }

    /// <summary>
    /// 트리거 프레젠테이션 - 셜록때문에 턴종료 시 캐릭터 손상입기
    /// </summary>
    public class LeaderDamageWhenCharacterLeaveShot_OnDamage : TriggerShotBase
    {
        public LeaderDamageWhenCharacterLeaveShot_OnDamage(TriggerPresentationData trigger, Slot from, Leader target)
            : base(trigger)
        {
            messages.Add(duration, new LeaderDamageWhenCharacterLeaveMessage_OnDamage
            {
                Trigger = trigger,
                From = from,
                Leader = target
            });

            // The length comes straight from the trigger data rather than a timing table, so a
            // zero duration lets the next shot start at once.
            duration += trigger.Duration;
        }
    }
}
