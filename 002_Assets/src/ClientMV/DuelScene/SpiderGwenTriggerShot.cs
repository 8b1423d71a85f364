/*
 * Schedules a web pull. An effect blink is followed by a message carrying the board, the shard
 * counts and the battle-line flag. The trigger's inner executions are merged starting at the
 * moment the web connects, and then that list is emptied. Duration is built only from the web
 * timings.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using UnityEngine;
using ClientMV.UI;

namespace ClientMV.DuelScene
{
    public class SpiderGwenTriggerMessage : TriggerPresentationMessageBase
    {
        public BattlefieldBoard BattlefieldBoard; //使用するハンドデータ
        public int ShardCount; //カードの光の数
        public bool IsBattleLineAttack;//バトルライン攻撃だったか
        public int ChangeShardCount;//変化の値
    }

    //スパイダーグウェンのトリガーショット
    public class SpiderGwenTriggerShot : TriggerShotBase
    {
        public SpiderGwenTriggerShot(
            TriggerPresentationData trigger,
            Slot from,
            List<Slot> targets,
            BattlefieldBoard hud,
            int shardCount,
            int changeShardCount,
            bool isBattleLineAttack,
            Duel duel, 
            TriggerExecution execution) : base(trigger)
        {
            // Example of the shot length: EffectStartTime 0.2, WebToSlotDuration 0.3,
            // WebHoldDuration 0.4 and WebReturnDuration 0.5 give 1.4, whatever the merged
            // executions return.
            var timing = trigger.TriggerTiming;
            
            messages.Add(duration, new TriggerStartEffect
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
                EffectBlinkList = targets // Slotのリスト
            });

            messages.Add(duration, new SpiderGwenTriggerMessage
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
                Targets = targets, // Slotのリスト
                BattlefieldBoard = hud,
                ShardCount = shardCount,
                ChangeShardCount = changeShardCount,
                IsBattleLineAttack = isBattleLineAttack
            });
            
            //開始してから、当たるまでの時間
            float executionMotionTime = timing["EffectStartTime"] + timing["WebToSlotDuration"] + timing["OnHitResourceDelay"];
            
            //移動Executionの中身を順番に呼び出し
            foreach (var exe in execution.Executions)
            {
                // Merge returns the finish time, so each inner execution starts where the previous
                // one ended; the first starts at EffectStartTime + WebToSlotDuration +
                // OnHitResourceDelay.
                executionMotionTime = Merge(exe, duel, executionMotionTime);
            }
            
            //Executionのカスケードを削除
            execution.Executions.Clear();

            //トリガー自体のフレーム数を加算
            duration += 
                timing["EffectStartTime"] + timing["WebToSlotDuration"] //飛んでいる時間
                + timing["WebHoldDuration"]; //キャッチしている時間

            //移動にかかる時間を加算。
            duration += timing["WebReturnDuration"];
        }
    }
}
