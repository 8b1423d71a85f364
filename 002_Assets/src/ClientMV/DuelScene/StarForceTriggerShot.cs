/*
 * Two buff shots. Each blinks the source and the targets, plays a Start prefab at the source and a
 * Buff prefab on each target at named timings, and lasts the trigger duration. The Star Force shot
 * also plays a Scan prefab textured from each target.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class StarForceLeaderBuffTriggerShot : TriggerShotBase
    {
        public StarForceLeaderBuffTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            // Effect.
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);

            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["Start"], Prefab["Pivot"]);
            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["Buff"]);
            // The callback applies the target's character texture to the spawned object under the
            // name billboard.
            TriggerMessage.PlayPrefab(messages, Timing["ScanStartTime"], targets, Prefab["Scan"],
                (target, obj) => MainTextureTargetContainer.Apply(obj, target.Character, "billboard"));

            duration += trigger.Duration;
        }
    }

    public class CaptainMarvelMCUBuffTriggerShot : TriggerShotBase
    {
        public CaptainMarvelMCUBuffTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            // Pivot is optional here, and null is passed to PlayPrefabAt when it is absent; the
            // Star Force shot indexes Pivot directly.
            TriggerPrefab startPrefab = Prefab.ContainsKey("Pivot") ? Prefab["Pivot"] : null;

            // Effect.
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);

            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["Start"], startPrefab);
            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["Buff"]);

            duration += trigger.Duration;
        }
    }
}
