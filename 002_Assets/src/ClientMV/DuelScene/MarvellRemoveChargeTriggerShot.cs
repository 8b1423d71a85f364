/*
 * Blinks the source and targets as an effect, then plays the Hand prefab on the source at
 * EffectStartTime. The shot's length is the trigger's duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel;
using ClientMV.AssetBundle;

namespace ClientMV.DuelScene
{
    public class MarvellRemoveChargeTriggerShot : TriggerShotBase
    {
        public MarvellRemoveChargeTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Hand"]);

            duration += trigger.Duration;
        }
    }
}
