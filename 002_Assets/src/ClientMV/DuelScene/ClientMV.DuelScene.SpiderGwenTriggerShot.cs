/*
 * Queues a start effect and the web message carrying the board, shard counts and line-attack flag.
 * The trigger's executions are merged from the web's hit time onward and then cleared from the
 * execution. The shot's own length follows the web animation keys and does not depend on how long
 * the merged executions run.
 */
using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;
using ClientMV.UI;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// TriggerEffect의 TriggerActionMessage 목록으로 연출되는 구조입니다.
    /// </summary>
    public class SpiderGwenTriggerShot : TriggerShotBase
    {
        public SpiderGwenTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, BattlefieldBoard hud, int shardCount, int changeShardCount, bool isBattleLineAttack, EvtaRel.Duel.Duel duel, TriggerExecution execution)
            : base(trigger)
        {
            var timings = Trigger.TriggerTiming;

            // 거미줄 좌표 표시
            this.messages.Add(this.duration, new TriggerStartEffect { From = from, Trigger = Trigger, EffectBlinkList = targets});
            this.messages.Add(this.duration, new SpiderGwenTriggerMessage { From = from, Trigger = Trigger, Targets = targets, BattlefieldBoard  = hud, ShardCount = shardCount, ChangeShardCount = changeShardCount, IsBattleLineAttack = isBattleLineAttack});
            // Executions start at effect start plus web travel plus OnHitResourceDelay.
            float execTime = timings["EffectStartTime"] + timings["WebToSlotDuration"] + timings["OnHitResourceDelay"];

            foreach (var execution_preset in execution.Executions)
            {
                // execTime is chained through each Merge and used only here; it never feeds
                // this.duration.
                execTime = Merge(execution_preset, duel, execTime);
            }
            // Clearing empties the list held by execution, so the merged steps are not left in it.
            execution.Executions.Clear();                                       //이미지 실행 목록 비우기

            // Example: effect 0.2, travel 0.3, hold 0.5 and return 0.3 give 1.3.
            this.duration += timings["EffectStartTime"] + timings["WebToSlotDuration"] + timings["WebHoldDuration"];
            this.duration += timings["WebReturnDuration"];
        }
    }
}
