/*
 * Three shots that track a slot use count. Start only sends a message and adds no time.
 * RemoveTrigger blinks the targets red, applies condition executions at SilenceStartTime and
 * lowers the count by one just after MyBuffStartTime. Buff raises the count at its start and
 * lowers it just after its end, for a net change of zero.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class LostPowerSourceTriggerShot_Start : TriggerShotBase
    {
        public LostPowerSourceTriggerShot_Start(TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            // Duration is left unchanged, so this shot takes no time on the timeline.
            messages.Add(duration, new LostPowerSourceTriggerMessage_Start { Targets = targets, Trigger = trigger } );
        }
    }

    //상대가 타겟을 제거했을 때
    public class LostPowerSourceTriggerShot_RemoveTrigger : TriggerShotBase
    {
        public LostPowerSourceTriggerShot_RemoveTrigger(TriggerPresentationData trigger, List<Slot> targets, List<ConditionTriggerExecution> ctes, Duel duel)
            : base(trigger)
        {
            var timing = trigger.TriggerTiming;

            //타겟에 대한 붉은색 블링크
            messages.Add(timing["EnemyRedBlinkStartTime"], new TriggerStartEffect { HitBlinkList = targets });

            //메시지 : 대상 상태 갱신
            messages.Add(duration, new LostPowerSourceTriggerMessage_RemoveTrigger { Targets = targets, Trigger = trigger });

            //체력감소
            float minusBurstTime = trigger.TriggerTiming["SilenceStartTime"];

            foreach (var cte in ctes)
            {
                var shotFactory = new PresentationShotFactoryBase.QueryShot(cte, duel);
                if (shotFactory.Query())
                {
                    // Condition executions all start at SilenceStartTime and their ends are
                    // ignored, so they do not lengthen this shot; unmatched ones are skipped.
                    Merge(shotFactory.Shot, minusBurstTime);
                }
            }

            //자신 슬롯에 아군 프리펩
            duration += timing["MyBuffStartTime"];

            //메시지 : buff컨디션 갱신
            messages.Add(duration + 0.1f, new LostPowerSource_ChangeSlotUseCount { Change = -1 });
        }
    }


    public class LostPowerSourceTriggerShot_Buff : TriggerShotBase
    {
        public LostPowerSourceTriggerShot_Buff(TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            //메시지 : buff컨디션 갱신
            messages.Add(duration, new LostPowerSource_ChangeSlotUseCount { Change = 1 });

            //자신 슬롯에 아군 프리펩
            float prefabDuration = trigger.TriggerTiming["MyBuffStartTime"];
            messages.Add(duration, new LostPowerSourceTriggerMessage_Buff { Targets = targets, Trigger = trigger, FormerShotDuration = prefabDuration });

            // This shot covers what follows MyBuffStartTime. Duration 2.5 and MyBuffStartTime 1.0
            // give 1.5, and the -1 change lands 0.1 after that.
            duration += trigger.Duration - prefabDuration;

            //메시지 : buff컨디션 갱신
            messages.Add(duration + 0.1f, new LostPowerSource_ChangeSlotUseCount { Change = -1 });
        }
    }
}
