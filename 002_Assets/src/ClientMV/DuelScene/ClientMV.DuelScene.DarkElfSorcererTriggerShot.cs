/*
 * Queues a start effect and the sorcerer message together at the current offset, then lengthens
 * the shot by the trigger's duration. All per-target timing is left to the message.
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
    public class DarkElfSorcererTriggerShot : TriggerShotBase
    {
        public DarkElfSorcererTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            this.messages.Add(this.duration, new TriggerStartEffect { From = from, Trigger = this.Trigger, HitBlinkList = targets });
            this.messages.Add(this.duration, new DarkElfSorcererTriggerMessage { Trigger = this.Trigger, From = from, Targets = targets });

            // The whole length comes from trigger.Duration rather than from any timing key.
            this.duration += trigger.Duration;
        }
    }
}
