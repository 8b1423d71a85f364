/*
 * The source blinks and plays a start effect. Each condition execution is then merged to begin at
 * "BetrayStartTime", and the shot ends trigger.Duration later.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// マクシマス的 裏切りトリガーショット
    /// </summary>
    public class MaximusBetrayalTriggerShot : TriggerShotBase
    {
        public MaximusBetrayalTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<ConditionTriggerExecution> ctes, Duel duel)
            : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Start"], null);

            //生成されたconditionTriggerExecutionタイミングによる
            foreach (var cte in ctes)
            {
                // Merge's return value is ignored, so every execution starts at the same time and
                // they overlap rather than chain. The shot's length does not include them.
                Merge(cte, duel, Timing["BetrayStartTime"]);
            }

            //可変尺
            duration += trigger.Duration;
        }
    }
}
