/*
 * Plays a self-buff presentation on the source slot. The source blinks first. Lens flare, scans,
 * buff effects and a shake then start at times read by name from the trigger's timing table, and
 * the shot lasts the trigger's duration.
 */
using ClientMV.Data;
using EvtaRel;

namespace ClientMV.DuelScene
{
    public class AngelaSelfBuffTriggerShot : ClientMV.Presentation.TriggerShotBase
    {
        public AngelaSelfBuffTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
        {
            // Targets are null, so only the source slot blinks.
            ClientMV.Presentation.TriggerMessage.PlayBlink(messages, duration, trigger, from, null,
                ClientMV.Presentation.TargetBlinkType.Hit);
            ClientMV.Presentation.TriggerMessage.PlayPrefabAt(messages, Timing["LensFlareStartTime"], from, Prefab["LensFlare"], Prefab["Pivot"]);
            // Both life gauges get a scan. The MyScan prefab goes to Player1 and OppScan to
            // Player2, fixed by player number rather than by who owns the source slot.
            ClientMV.Presentation.TriggerMessage.PlayPrefabUI(messages, Timing["ScanStartTime"], Prefab["MyScan"],
                EffectUIPosition.LifeGauge, PlayerNo.Player1);
            ClientMV.Presentation.TriggerMessage.PlayPrefabUI(messages, Timing["ScanStartTime"], Prefab["OppScan"],
                EffectUIPosition.LifeGauge, PlayerNo.Player2);
            // The callback textures the spawned scan object with the source character's billboard
            // image. The Buff prefab below does the same.
            ClientMV.Presentation.TriggerMessage.PlayPrefab(messages, Timing["ScanStartTime"], from, Prefab["Scan"],
                target => ClientMV.Presentation.MainTextureTargetContainer.Apply(target, from.Character, "billboard"));
            ClientMV.Presentation.TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], from, Prefab["BuffSlot"]);
            ClientMV.Presentation.TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], from, Prefab["Buff"],
                (target) => ClientMV.Presentation.MainTextureTargetContainer.Apply(target, from.Character, "billboard"));
            ClientMV.Presentation.TriggerMessage.PlayShake
            (
                messages, Timing["ShakeStartTime"], from, Timing["ShakeDuration"], Timing["ShakeStrength"],
                Timing["ShakeVibrato"]
            );
            
            duration += trigger.Duration;
        }
    }
}
