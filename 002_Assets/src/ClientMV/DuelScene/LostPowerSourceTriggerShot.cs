/*
 * Splits a power-loss trigger into three shots. The start shot only queues a message. The remove
 * shot blinks the targets at EnemyRedBlinkStartTime, plays the condition executions from
 * SilenceStartTime and sends a -1 slot-use change just after MyBuffStartTime. The buff shot sends
 * +1 at its start, runs for the rest of trigger.Duration and then sends another -1.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class LostPowerSourceTriggerMessage_Start : TriggerPresentationMessageBase
    {
    }

    public class LostPowerSourceTriggerShot_Start : TriggerShotBase
    {
        public LostPowerSourceTriggerShot_Start(TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            messages.Add(duration, new LostPowerSourceTriggerMessage_Start { Targets = targets, Trigger = trigger });
        }
    }

    /// <summary>
    /// Carries a signed step for the slot use count; the shots send 1 or -1, and the default is 0.
    /// </summary>
    public class LostPowerSource_ChangeSlotUseCount : PresentationMessageBase
    {
        public int Change = 0;
    }

    public class LostPowerSourceTriggerMessage_RemoveTrigger : TriggerPresentationMessageBase
    {
    }

    public class LostPowerSourceTriggerShot_RemoveTrigger : TriggerShotBase
    {
        public LostPowerSourceTriggerShot_RemoveTrigger(TriggerPresentationData trigger, List<Slot> targets, List<ConditionTriggerExecution> ctes, Duel duel)
            : base(trigger)
        {
            var timing = trigger.TriggerTiming;

            //몇 번 카드 적용 해야 되는지 대상을 그려주고,
            messages.Add(timing["EnemyRedBlinkStartTime"], new TriggerStartEffect { HitBlinkList = targets });
            // The blink above sits at the absolute time EnemyRedBlinkStartTime, while this message
            // uses the current duration.
            messages.Add(duration, new LostPowerSourceTriggerMessage_RemoveTrigger { Targets = targets, Trigger = trigger });

            // Condition shots are merged at SilenceStartTime without moving duration, so they can
            // run past the point where this shot ends.
            float shotDuration = timing["SilenceStartTime"];
            foreach (var cte in ctes)
            {
                var queryShot = new PresentationShotFactoryBase.QueryShot(cte, duel);
                if (queryShot.Query())
                    Merge(queryShot.Shot, shotDuration);
            }

            duration += timing["MyBuffStartTime"];
            // The 0.1 offset places the count change just after the shot's end rather than exactly
            // at it.
            messages.Add(duration + 0.1f, new LostPowerSource_ChangeSlotUseCount { Change = -1 });
        }
    }

    public class LostPowerSourceTriggerMessage_Buff : TriggerPresentationMessageBase
    {
        /// <summary>
        /// The buff shot sets this to MyBuffStartTime, the part of the trigger's time used before
        /// the buff begins.
        /// </summary>
        public float FormerShotDuration;
    }

    public class LostPowerSourceTriggerShot_Buff : TriggerShotBase
    {
        public LostPowerSourceTriggerShot_Buff(TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            //수정 가능 횟수를 늘린다.
            messages.Add(duration, new LostPowerSource_ChangeSlotUseCount { Change = 1 });

            var timing = trigger.TriggerTiming;
            float shotDuration = timing["MyBuffStartTime"];
            messages.Add(duration, new LostPowerSourceTriggerMessage_Buff { Targets = targets, Trigger = trigger, FormerShotDuration = shotDuration });

            // Example: trigger.Duration 3 and MyBuffStartTime 1.2 add 1.8 here, so MyBuffStartTime
            // plus this shot's length equals trigger.Duration.
            duration += trigger.Duration - shotDuration;
            messages.Add(duration + 0.1f, new LostPowerSource_ChangeSlotUseCount { Change = -1 });
        }
    }
}
