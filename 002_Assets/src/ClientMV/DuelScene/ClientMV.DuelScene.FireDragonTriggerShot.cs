/*
 * Queues a start effect, then after HitStartTime a breath message over all targets. One
 * EachTargetDelay is added per target so the shot covers every hit.
 */
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// TriggerEffect의 TriggerActionMessage 목록으로 연출되는 구조입니다.
    /// </summary>
    public class FireDragonTriggerShot : TriggerShotBase
    {
        public FireDragonTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            this.messages.Add(this.duration, new TriggerStartEffect { From = from, Trigger = this.Trigger, HitBlinkList = targets });
            this.duration += trigger.TriggerTiming["HitStartTime"];

            this.messages.Add(this.duration, new BreatheFireMessage { From = from, Trigger = this.Trigger, Targets = targets });
            // Example: 4 targets with EachTargetDelay 0.15 add 0.6; an empty list adds nothing.
            this.duration += targets.Count * trigger.TriggerTiming["EachTargetDelay"];
        }
    }
}
