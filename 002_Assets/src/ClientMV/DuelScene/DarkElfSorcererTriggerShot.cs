/*
 * Schedules a sorcerer trigger as two messages at the same offset: a start effect that hit-blinks
 * the targets, and the trigger's presentation message with the same source and targets. It then
 * extends duration by the trigger's configured length, so the shot's length does not depend on the
 * target count.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using DG.Tweening;

namespace ClientMV.DuelScene
{
    public class SimpleHitMessage : TriggerPresentationMessageBase
    {
        
    }

    public class DarkElfSorcererTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class DarkElfSorcererTriggerShot : TriggerShotBase
    {
        public DarkElfSorcererTriggerShot(
            TriggerPresentationData trigger,
            Slot from,
            List<Slot> targets) : base(trigger)
        {
            //トリガー開始時のエフェクト
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets
            });

            //プレゼン
            messages.Add(duration, new DarkElfSorcererTriggerMessage
            {
                Trigger = trigger,
                From = from,
                Targets = targets
            });
            
            //トリガー終了時間
            duration += trigger.Duration;
        }
    }
}
