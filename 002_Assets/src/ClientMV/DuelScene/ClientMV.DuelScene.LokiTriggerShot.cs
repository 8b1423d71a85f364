/*
 * Queues a start effect that blinks the targets as an effect rather than a hit, together with the
 * trigger message. The shot then ends at ChangeUIStartTime rather than at trigger.Duration.
 */
using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// TriggerEffect의 TriggerActionMessage 목록으로 연출되는 구조입니다.
    /// </summary>
    public class LokiTriggerShot : TriggerShotBase
    {
        public LokiTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            var timings = this.Trigger.TriggerTiming;
            this.messages.Add(this.duration, new TriggerStartEffect { From = from, Trigger = this.Trigger,   EffectBlinkList = targets});
            this.messages.Add(this.duration, new LokiTriggerMessage { From = from, Trigger = this.Trigger   ,Targets = targets});
            this.duration += timings["ChangeUIStartTime"];
        }
    }
}
