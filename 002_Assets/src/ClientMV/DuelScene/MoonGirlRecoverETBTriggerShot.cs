/*
 * Blinks the source and targets as an effect, then plays the same Buff prefab on the source and on
 * every target at BuffStartTime.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class MoonGirlRecoverETBTriggerShot : TriggerShotBase
    {
        public MoonGirlRecoverETBTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);

            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], from, Prefab["Buff"]);
            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["Buff"]);

            // The shot's length comes from BuffDuration rather than from the trigger's overall
            // Duration.
            duration += trigger.TryGetTriggerTiming("BuffDuration");
        }
    }
}
