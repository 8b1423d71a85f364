/*
 * Queues a trigger start effect, then a break-slot message over the locked slots after the
 * trigger's SlotBreakStartTime.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class RhinoTriggerMessage_Remake : PresentationMessageBase
    {
        public Slot From;
        public Vector3 MoveTargetPosition; // 돌진 위치입니다.
        public Dictionary<string, float> Timing;
        public Dictionary<string, TriggerPrefab> Prefab;
    }

    public class BreakSlotTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class RhinoTriggerShot_Remake : TriggerShotBase
    {
        public RhinoTriggerShot_Remake(TriggerPresentationData trigger, Slot from, List<Slot> lockSlotList) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger
            });
            // Duration grows only by SlotBreakStartTime and not by the trigger's full duration, so
            // the shot's length stops where the break message is queued.
            duration += trigger.TriggerTiming["SlotBreakStartTime"];
            messages.Add(duration, new BreakSlotTriggerMessage
            {
                Trigger = trigger,
                Targets = lockSlotList
            });

        }
    }
}
