/*
 * Schedules an enhance trigger on target slots. An effect blink, a start prefab and a slot buff
 * prefab are followed by a character buff prefab, each at its own named timing. The shot is then
 * lengthened by the trigger's duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class EarthManEnhance : TriggerShotBase
    {
        public EarthManEnhance(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, Timing["TriggerBlinkStartTime"], trigger, null, targets, TargetBlinkType.Effect);

            TriggerMessage.PlayPrefab(messages, Timing["StartTiming"], targets, Prefab["Start"]);

            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["BuffSlot"]);

            TriggerMessage.PlayPrefab(messages, Timing["CharacterBuffStartTime"], targets, Prefab["CharacterBuff"],
                (slot, obj) =>
                {
                    // Each spawned character buff gets the slot character's texture on its
                    // "billboard" target.
                    MainTextureTargetContainer.Apply(obj, slot.Character, "billboard");
                });

            duration += Trigger.Duration;
        }
    }
}
