/*
 * Plays a buff presentation. Source and targets blink as an effect, a start effect appears at the
 * source, then a buff effect plays on each target.
 */
using UnityEngine;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class CaptainMarvelMCUBuffTriggerShot : TriggerShotBase
    {
        public CaptainMarvelMCUBuffTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            // Pivot is optional: without that key, null is passed. Start and Buff are read without
            // a check.
            TriggerPrefab pivot = Prefab.ContainsKey("Pivot") ? Prefab["Pivot"] : null;

            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["Start"], pivot);
            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["Buff"]);
            
            duration += trigger.Duration;
        }
    }
}
