/*
 * Queues a start effect and the frenzy message at the current offset. The shot's length is only
 * the IncreseStatusStartTime key, not trigger.Duration.
 */
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel.Generic;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// TriggerEffect의 TriggerActionMessage 목록으로 연출되는 구조입니다.
    /// </summary>
    public class DraxArtherTriggerShot : TriggerShotBase
    {
        public DraxArtherTriggerShot(TriggerPresentationData trigger, Slot from)
            : base(trigger)
        {
            var timings = Trigger.TriggerTiming;
            this.messages.Add(this.duration, new TriggerStartEffect { From = from, Trigger = Trigger });
            this.messages.Add(this.duration, new DraxFranzyTriggerMessage { From = from, Trigger = Trigger });

            // The key is spelled IncreseStatusStartTime and must match the data entry exactly.
            this.duration += timings["IncreseStatusStartTime"];
        }
    }
}
