/*
 * Presents a leader buff. Source and targets blink as an effect, a start effect plays at the
 * source's pivot, and buff and scan effects play on each target.
 */
using UnityEngine;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class StarForceLeaderBuffTriggerShot : TriggerShotBase
    {
        public StarForceLeaderBuffTriggerShot(TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["Start"], Prefab["Pivot"]);
            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["Buff"]);
            // The two-argument callback textures each spawned scan with that target slot's own
            // character image.
            TriggerMessage.PlayPrefab(messages, Timing["ScanStartTime"], targets, Prefab["Scan"],
                (target, obj) => MainTextureTargetContainer.Apply(obj, target.Character, "billboard"));
            
            duration += trigger.Duration;
        }
    }
}
