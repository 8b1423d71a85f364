/*
 * Plays a self-buff on one slot: a blink, a lens flare at its pivot, scan effects on both life
 * gauges and on the slot, then buff prefabs and a shake. Each step runs at its own Timing key.
 */
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel;

namespace ClientMV.DuelScene
{
    public class AngelaSelfBuffTriggerShot : TriggerShotBase
    {
        public AngelaSelfBuffTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from);

            TriggerMessage.PlayPrefabAt(messages, Timing["LensFlareStartTime"], from, Prefab["LensFlare"], Prefab["Pivot"]);

            // The gauges are fixed by player number. Player1 gets MyScan and Player2 gets OppScan,
            // whichever side is local.
            TriggerMessage.PlayPrefabUI(messages, Timing["ScanStartTime"], Prefab["MyScan"], EffectUIPosition.LifeGauge, PlayerNo.Player1);
            TriggerMessage.PlayPrefabUI(messages, Timing["ScanStartTime"], Prefab["OppScan"], EffectUIPosition.LifeGauge, PlayerNo.Player2);

            // The Scan and Buff prefabs both get the source character's billboard texture, applied
            // as each one spawns.
            TriggerMessage.PlayPrefab(messages, Timing["ScanStartTime"], from, Prefab["Scan"], obj => { MainTextureTargetContainer.Apply(obj, from.Character, "billboard"); });
            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], from, Prefab["BuffSlot"]);
            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], from, Prefab["Buff"], obj => { MainTextureTargetContainer.Apply(obj, from.Character, "billboard"); });

            TriggerMessage.PlayShake(messages, Timing["ShakeStartTime"], from, Timing["ShakeDuration"], Timing["ShakeStrength"], Timing["ShakeVibrato"]);

            duration += trigger.Duration;
        }
    }
}
