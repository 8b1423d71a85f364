/*
 * Blinks the targets, then burns every slot in shuffled order, one slot every FireInterval. Each
 * slot gets two fire prefabs and a damage hit with the trigger's HitData.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;
using UnityEngine;
using IxmeZa;

namespace ClientMV.DuelScene
{
    public class TrialByFireTriggerShot : TriggerShotBase
    {
        public TrialByFireTriggerShot(TriggerPresentationData trigger, List<Slot> targets, List<Slot> slots) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets);

            // Reorders the caller's list in place. With FireStartTime 0.5 and FireInterval 0.2,
            // three slots burn at 0.5, 0.7 and 0.9, while Duration alone sets the shot's length.
            slots.Shuffle();
            var time = Timing["FireStartTime"];
            foreach (var slot in slots)
            {
                TriggerMessage.PlayPrefab(messages, time, slot, Prefab["Fire1"]);
                TriggerMessage.PlayPrefab(messages, time, slot, Prefab["Fire2"]);
                TriggerMessage.PlayDamaged(messages, time, slot, trigger.HitData);
                time += Timing["FireInterval"];
            }

            duration += trigger.Duration;
        }
    }
}
