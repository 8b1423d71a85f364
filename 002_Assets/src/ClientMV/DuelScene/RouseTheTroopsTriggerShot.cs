/*
 * Blinks the target slots with the effect blink type. It plays slot and character buff prefabs on
 * each target at "BuffStartTime" and shakes them all at "ShakeStartTime". The shot ends
 * trigger.Duration later.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 全軍の士気を高めよ トリガーショット
    /// </summary>
    public class RouseTheTroopsTriggerShot : TriggerShotBase
    {
        public RouseTheTroopsTriggerShot(TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Effect);

            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["BuffSlot"], null);
            // The callback gets the slot each prefab belongs to, so each buff is textured from its
            // own character.
            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["Buff"], (slot, obj) =>
            {
                MainTextureTargetContainer.Apply(obj, slot.Character, "billboard");
            });

            TriggerMessage.PlayShake(messages, Timing["ShakeStartTime"], targets, Timing["ShakeDuration"], Timing["ShakeStrength"],
                Timing["ShakeVibrato"]);

            //可変尺
            duration += trigger.Duration;
        }
    }
}
