/*
 * The targets blink with no source slot. A full-screen UI effect plays along with a camera shake,
 * and all targets take damage with a hit prefab at "HitStartTime". The shot ends trigger.Duration
 * later.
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
    /// 100万個の爆発する太陽 トリガーショット
    /// </summary>
    public class OneMillionExplodingSunsTriggerShot : TriggerShotBase
    {
        public OneMillionExplodingSunsTriggerShot(TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);
            // This is placed on the UI front layer rather than on a slot, so it shows once for the
            // whole screen.
            TriggerMessage.PlayPrefabUI(messages, Timing["EffectStartTime"], Prefab["Start"], EffectUIPosition.FrontLayer);
            TriggerMessage.PlayCameraShake(messages, Timing["ShakeStartTime"], Timing["ShakeDuration"], Timing["ShakeStrength"]
                , (int)Timing["ShakeVibrato"]);

            // Every target is hit at the same moment, with no stagger.
            TriggerMessage.PlayDamaged(messages, Timing["HitStartTime"], targets, trigger.HitData, Prefab["Hit"]);

            //可変尺
            duration += trigger.Duration;
        }
    }
}
