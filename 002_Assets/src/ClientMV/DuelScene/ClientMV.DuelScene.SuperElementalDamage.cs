using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using System.Collections.Generic;
using UnityEngine;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// ClientMV.DuelScene DB 경로의 PresentationDataRepository Data설정에 Trigger 에 넣어주시면 됩니다.<br/>
    ///    <br/>
    /// trigger.TriggerPrefab = { "프리팹 키", 프리팹의 DB 경로 }<br/>
    /// trigger.TriggerTiming = { "타이밍 키", 원하는 시간 } <br />
    /// </summary>
    public class SuperElementalDamage : TriggerShotBase
    {
        public SuperElementalDamage(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            //// 이펙트 재생
            TriggerMessage.PlayBlink(messages, Timing["TriggerBlinkStartTime"], trigger, from, targets, TargetBlinkType.Hit);

            var startTime = Timing["StartTiming"];
            var startPrefab = Prefab["Start"];
            TriggerMessage.PlayPrefab(messages, startTime, from, startPrefab);

            var hitTime = Timing["HitTiming"];
            // There is one hit prefab per element, and each target gets one of them.
            var hitPrefab = new List<TriggerPrefab>            {Prefab["FireHit"], Prefab["WaterHit"], Prefab["WindHit"]};

            foreach (var target in targets)
            {
                // The int overload of UnityEngine.Random.Range excludes the maximum, so the index
                // is 0 to 2. Each target picks independently, so two targets may get the same
                // element.
                var effect = hitPrefab[Random.Range(0, hitPrefab.Count)];
                // All targets are hit at the same HitTiming.
                TriggerMessage.PlayDamaged(messages, hitTime, target, trigger.HitData, effect);
            }

            this.duration += Trigger.Duration;
        }
    }
}
