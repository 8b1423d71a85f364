/*
 * Builds a two-part slash shot. A hit blink on the targets is queued first, then damage and a
 * slash prefab on each target at the EffectStartTime offset, and the shot is lengthened by the
 * trigger's duration.
 */
using System.Collections.Generic;
using Melvezo;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// TriggerEffect의 TriggerActionMessage 목록으로 연출되는 구조입니다.
    /// </summary>
    public class BaronsStrikeTriggerShot : TriggerShotBase
    {
        public BaronsStrikeTriggerShot(List<Slot> targets, TriggerPresentationData trigger, bool isFirst)
            : base(trigger)
        {
            // isFirst selects both the slash prefab here and the facing set in the callback below.
            var prefab = isFirst ? Prefab["Slash1"] : Prefab["Slash2"];
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);
            var effectStartTime = Timing["EffectStartTime"];
            TriggerMessage.PlayDamaged(messages, effectStartTime, targets, trigger.HitData);
            TriggerMessage.PlayPrefab(messages, effectStartTime, targets, prefab, (slot, obj) =>
            {
                // The first slash is turned 180 degrees on Y and the second stays at 0, so the two
                // face opposite ways. Only Y is overridden; X and Z keep the prefab's own values.
                var rotationY = isFirst ? 180 : 0;
                obj.transform.localEulerAngles = obj.transform.localEulerAngles.OverrideY(rotationY);
            });

            this.duration += trigger.Duration;
        }
    }
}
