/*
 * Queues a hit-blink start effect and the kill message on the same targets at once. The shot lasts
 * the fixed TriggerBasic constant instead of a per-trigger timing.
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
    public class OneShotOneKillTriggerShot : TriggerShotBase
    {
        public OneShotOneKillTriggerShot(List<Slot> targets, TriggerPresentationData trigger)
            : base(trigger)
        {
            this.messages.Add(this.duration, new TriggerStartEffect { Trigger = this.Trigger, HitBlinkList = targets });
            // The kill message is given only Targets, with no Trigger.
            this.messages.Add(this.duration, new OneShotOneKillMessage { Targets = targets });
            this.duration += PresentationTimingConstants.TriggerBasic;
        }
    }
}
