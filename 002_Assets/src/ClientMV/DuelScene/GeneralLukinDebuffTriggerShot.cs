/*
 * The source blinks and goes groggy. Each target then gets a muzzle flash at the source's pivot
 * plus a hit and damage, staggered by "FireDelay". A debuff prefab then lands on all targets
 * together, and the shot ends trigger.Duration later.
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
    /// ジェニラルーキン デバフトリガーショット
    /// </summary>
    public class GeneralLukinDebuffTriggerShot : TriggerShotBase
    {
        public GeneralLukinDebuffTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);
            TriggerMessage.PlayGroggy(messages, duration, trigger, from);

            // This is a local clock, so duration is unaffected by the target count. With
            // FireStartTime 0.5, FireDelay 0.1 and three targets, the shots fire at 0.5, 0.6 and
            // 0.7.
            float fireStartTime = Timing["FireStartTime"];
            foreach (var t in targets)
            {
                //銃口から銃撃
                TriggerMessage.PlayPrefabAt(messages, fireStartTime, from, Prefab["Muzzle"], Prefab["Pivot"]);

                //ヒット＆ダメージ
                TriggerMessage.PlayDamaged(messages, fireStartTime, t, trigger.HitData, Prefab["Hit"]);

                // Steps the clock only after both messages for this target have been queued at the
                // same time.
                fireStartTime += Timing["FireDelay"];
            }

            //デバフ
            TriggerMessage.PlayPrefab(messages, Timing["DebuffStartTime"], targets, Prefab["Debuff"], null);

            //可変尺
            duration += trigger.Duration;
        }
    }
}
