/*
 * Queues a start effect, then after MoveStartTime a travel message over the targets. The shot is
 * sized to last one EachTargetDuration per target plus the return time.
 */
using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Presentation;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// TriggerEffect의 TriggerActionMessage 목록으로 연출되는 구조입니다.
    /// </summary>
    public class CaptainAmericaShot : TriggerShotBase
    {
        public CaptainAmericaShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            var timings = Trigger.TriggerTiming;

            // Shuffle reorders the caller's list in place, so both messages below get the same
            // random order.
            targets.Shuffle();
            this.messages.Add(this.duration, new TriggerStartEffect { From = from, Trigger = this.Trigger, HitBlinkList = targets });
            this.duration += timings["MoveStartTime"];
            this.messages.Add(this.duration, new CaptainAmericaTriggerMessage { From = from, Trigger = this.Trigger, Targets = targets });
            // Example: EachTargetDuration 0.3 with 3 targets adds 0.9 here.
            this.duration += timings["EachTargetDuration"] * targets.Count;
            this.duration += timings["ReturnToCapDuration"];
        }
    }
}
