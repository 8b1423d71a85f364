/*
 * Blinks the targets as a hit, then plays a Slot timeline held for SlotDuration, a damage hit with
 * the Thron prefab, and a Debuff prefab. Finally it merges every execution at the trigger's
 * duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ClientMV.AssetBundle;
using IxmeZa;

namespace ClientMV.DuelScene
{
    public class KneelTriggerShot : TriggerShotBase
    {
        public KneelTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Duel duel, List<IExecution> executions) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);

            TriggerMessage.PlayTimelineWaitForSecond(messages, Timing["SlotStartTime"], targets, Prefab["Slot"], Timing["SlotDuration"]);
            TriggerMessage.PlayDamaged(messages, Timing["ThornStartTime"], targets, trigger.HitData, Prefab["Thron"]);
            TriggerMessage.PlayPrefab(messages, Timing["DebuffStartTime"], targets, Prefab["Debuff"]);

            // Every execution is merged at the same time, trigger.Duration, instead of being
            // chained, and the caller's list is left empty afterwards.
            foreach (var ex in executions)
            {
                Merge(ex, duel, trigger.Duration);
            }

            executions.Clear();
        }
    }
}
