/*
 * Plays a web-style leader skill. It adds a highlight and a skill message at the current duration,
 * then merges the cosmic cube drop and the resource change at offsets built from the trigger's own
 * timing table. It lengthens the shot by the sum of those phases.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class SpiderGwenLeaderSkillTriggerMessage : PresentationMessageBase
    {
        public Leader Leader;
        public TriggerPresentationData Trigger;
        public List<Slot> Targets;
    }

    /// <summary>
    /// スパイダーグウェンスキル演出
    /// 
    /// 演出時間：演出が終わるまで＋ CP回復タイミングと元のSlotに戻るまで
    /// </summary>
    public class SpiderGwenLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public SpiderGwenLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<Slot> targets, Duel duel, DropCosmicCube dropCosmicCube, SetPlayerResourceCount setPlayerResourceCount)
            : base(trigger, leader)
        {
            // 発動時エフェクト
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, EffectBlinkList = targets });

            // スパイダーグウェンカードをスキャン
            messages.Add(duration, new SpiderGwenLeaderSkillTriggerMessage { Trigger = trigger, Leader = leader, Targets = targets });

            // スキル発動シーンまで演出シーケンスを移動
            Dictionary<string, float> timing = trigger.TriggerTiming;
            // Example: EffectStartTime 0.5, WebToSlotDuration 0.3 and OnHitResourceDelay 0.2 start
            // the cube at 1.0. Adding WebHoldDuration 0.4 and ShootResourceDelay 0.1 puts the
            // resource change at 1.3.
            float cosmicCubeStartTiming = timing["EffectStartTime"] + timing["WebToSlotDuration"] + timing["OnHitResourceDelay"];
            Merge(dropCosmicCube, duel, cosmicCubeStartTiming);
            float resourceTiming = timing["EffectStartTime"] + timing["WebToSlotDuration"] + timing["WebHoldDuration"] + timing["ShootResourceDelay"];
            Merge(setPlayerResourceCount, duel, resourceTiming);

            // With the same numbers and WebReturnDuration 0.3, duration grows by 0.5 + 0.3 + 0.4 +
            // 0.3 = 1.5. The delays only position the merged executions and do not lengthen the
            // shot.
            duration += timing["EffectStartTime"] + timing["WebToSlotDuration"] + timing["WebHoldDuration"];
            duration += timing["WebReturnDuration"];
        }
    }
}
