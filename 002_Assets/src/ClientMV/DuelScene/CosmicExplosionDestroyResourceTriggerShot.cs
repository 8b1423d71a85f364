/*
 * Sends one custom message covering all target slots at the current time, then waits
 * "DestroyStartTime". It then chains the given executions one after another and ends
 * trigger.Duration after the last one.
 */
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 宇宙の大爆発 リソース破壊トリガーショット
    /// </summary>
    public class CosmicExplosionDestroyResourceTriggerShot : TriggerShotBase
    {
        public CosmicExplosionDestroyResourceTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Duel duel, List<IExecution > executions)
            : base(trigger)
        {
            TriggerMessage.CreateCustomMessage<CosmicExplosionDestroyResourceTriggerMessage>(messages, duration, trigger, null, targets);

            //破壊演出のls
            duration += Timing["DestroyStartTime"];

            //ダメージ表示のlsを追加
            foreach (var execution in executions)
            {
                // Merge returns the new end time. Feeding it back in makes each execution start
                // where the previous one ended.
                duration = Merge(execution, duel, duration);
            }
            // Empties the caller's list, so the executions it held are consumed by this shot.
            executions.Clear();

            //可変尺
            duration += trigger.Duration;
        }
    }
}
