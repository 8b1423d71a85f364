/*
 * Schedules a start effect that hit-blinks the targets and a message carrying only those targets,
 * with no source or trigger data. It then adds the fixed TriggerBasic length instead of any
 * per-trigger timing.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public class OneShotOneKillMessage : TriggerPresentationMessageBase
    {
    }

    public class OneShotOneKillTriggerShot : TriggerShotBase
    {
        public OneShotOneKillTriggerShot(
            List<Slot> targets,
            TriggerPresentationData trigger) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                Trigger = trigger, // TriggerPresentationData型
                HitBlinkList = targets, // Slotのリスト
            });

            messages.Add(duration, new OneShotOneKillMessage
            {
                Targets = targets
            });
            
            duration += PresentationTimingConstants.TriggerBasic;
        }
    }
}
