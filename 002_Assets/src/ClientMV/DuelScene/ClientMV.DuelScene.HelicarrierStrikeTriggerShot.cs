/*
 * Queues a start effect and the strike message at the current offset; the message gets both the
 * full target list and a separate center slot. The shot is lengthened by trigger.Duration.
 */
using System.Collections.Generic;
using Melvezo;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// TriggerEffect의 TriggerActionMessage 목록으로 연출되는 구조입니다.
    /// </summary>
    public class HelicarrierStrikeTriggerShot : TriggerShotBase
    {
        public HelicarrierStrikeTriggerShot(List<Slot> targets, Slot centerTarget, TriggerPresentationData trigger)
            : base(trigger)
        {
            // No From is set, so this start effect has no source slot.
            this.messages.Add(this.duration, new TriggerStartEffect { Trigger = this.Trigger, HitBlinkList = targets });
            this.messages.Add(this.duration, new HeliCarrierStrikeTriggerMessage { Targets = targets, CenterTarget = centerTarget, Trigger = this.Trigger });
            this.duration += Trigger.Duration;
        }
    }
}
