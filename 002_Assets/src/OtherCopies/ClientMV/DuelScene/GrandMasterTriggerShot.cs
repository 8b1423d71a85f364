/*
 * Blinks the source and targets and schedules a GrandMasterTriggerMessage at the current time. The
 * message gets the source, the trigger and the caller's own targets list. The shot lasts the
 * trigger's duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class GrandMasterTriggerShot : TriggerShotBase
    {
        public GrandMasterTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets);

            messages.Add(duration, new GrandMasterTriggerMessage()
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
            });

            duration += trigger.Duration;
        }
    }
}
