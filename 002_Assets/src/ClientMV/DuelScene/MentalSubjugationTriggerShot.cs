/*
 * Two shots split one trigger at ChangeAttackHpStartTime. The first blinks the targets and changes
 * attack and HP up to that point. The second blinks again and applies damage over the rest of the
 * trigger duration.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class MentalSubjugationChangeAttackHpTriggerShot : TriggerShotBase
    {
        public MentalSubjugationChangeAttackHpTriggerShot(TriggerPresentationData trigger, List<Slot> targets)
        : base(trigger)
        {
            //시작 시 타겟에 대한 빨간 테두리 블링크 시작, 대미지 주기
            messages.Add(duration, new TriggerStartEffect { HitBlinkList = targets, Trigger = trigger });
            messages.Add(duration, new MentalSubjugationChangeAttackHpTriggerMsg{Targets = targets, Trigger = trigger});

            //대미지 주기 이후 나머지 시간 연장
            duration += trigger.TriggerTiming["ChangeAttackHpStartTime"];
        }
    }

    public class MentalSubjugationDamageTriggerShot : TriggerShotBase
    {
        public MentalSubjugationDamageTriggerShot(TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            float changeAttackHpTime = trigger.TriggerTiming["ChangeAttackHpStartTime"];
            // Times are made relative to the split. With Duration 3, ChangeAttackHpStartTime 1.2
            // and NextBlinkStartTime 2.0, the blink is keyed at 0.8 and the shot lasts 1.8.
            float blinkDelay = trigger.TriggerTiming["NextBlinkStartTime"] - changeAttackHpTime;

            //각 타겟에 대한 블링크 시작
            messages.Add(blinkDelay, new TriggerStartEffect { HitBlinkList = targets, Trigger = trigger });
            // FormerDuration tells the message how much of the trigger the first shot already
            // covered.
            messages.Add(duration, new MentalSubjugationDamageTriggerMsg { Targets = targets
                                       , Trigger = trigger, FormerDuration = changeAttackHpTime });

            duration += trigger.Duration - changeAttackHpTime;
        }
    }
}
