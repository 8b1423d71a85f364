/*
 * Queues a start effect and a PunisherTriggerMessage from the source slot. It then sizes the shot
 * from a shot start, a delay per target and one bullet flight.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Data;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class PunisherTriggerShot : TriggerShotBase
    {
        public PunisherTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect {From = from, HitBlinkList = targets, Trigger = trigger});
            var triggerMessage = new PunisherTriggerMessage();
            triggerMessage.Trigger = trigger;
            triggerMessage.From = from;
            triggerMessage.Targets = targets;
            messages.Add(duration, triggerMessage);
            duration += timing["ShotStartTime"];
            // EachTargetDelay is read with GetOrDefault instead of the indexer. Example:
            // ShotStartTime 0.2, delay 0.1, BulletDuration 0.5 and 3 targets add 0.2 + 0.3 + 0.5 +
            // 0.1 = 1.1.
            duration += timing.GetOrDefault("EachTargetDelay") * targets.Count;

            duration += timing["BulletDuration"] + 0.1f;
        }
    }
}
