/*
 * Packs three timing keys into a thunder message so the message drives its own stages. The message
 * is queued with a hit-blink start effect at the current offset, and the shot lasts
 * trigger.Duration.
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
    public class ThorTriggerShot : TriggerShotBase
    {
        public ThorTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            var timings = Trigger.TriggerTiming;
            // The three start times are read once from the timing table and handed over as values.
            ThorThunderMessage message = new ThorThunderMessage
            {
                From = from,
                Targets = targets,
                Trigger = this.Trigger,
                ThorEffectStartTime = timings["ThorEffectStartTime"],
                ThunderShootStartTime = timings["ThunderShootStartTime"],
                HitEffectStartTime = timings["HitEffectStartTime"]
            };

            this.messages.Add(this.duration, new TriggerStartEffect { From = from, Trigger = this.Trigger, HitBlinkList = targets });
            this.messages.Add(this.duration, message);
            // The length does not read the three keys, so changing them does not change when the
            // shot ends.
            this.duration += trigger.Duration;
        }
    }
}
