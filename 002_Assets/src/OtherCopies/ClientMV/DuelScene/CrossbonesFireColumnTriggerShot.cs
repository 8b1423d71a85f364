/*
 * Blinks the source and targets, then plays an Aim prefab, a Shoot prefab and a damage hit on
 * every target at three Timing keys. The damage uses the trigger's HitData.
 */
using System.Collections.Generic;
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class CrossbonesFireColumnTriggerShot : TriggerShotBase
    {
        public CrossbonesFireColumnTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets);

            TriggerMessage.PlayPrefab(messages, Timing["AimStartTime"], targets, Prefab["Aim"]);
            TriggerMessage.PlayPrefab(messages, Timing["ShootStartTime"], targets, Prefab["Shoot"]);
            TriggerMessage.PlayDamaged(messages, Timing["HitStartTime"], targets, trigger.HitData);

            // The length is the trigger's Duration alone, and none of the three Timing keys
            // extends it.
            duration += trigger.Duration;
        }
    }
}
