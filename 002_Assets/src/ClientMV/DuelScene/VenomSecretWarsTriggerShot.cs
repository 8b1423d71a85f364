/*
 * Blinks the source and targets. For every other target it plays an Eat prefab on the source,
 * turned toward that target, and Hit and Particle prefabs on the target.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;
using EvtaRel.Duel;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class VenomSecretWarsTriggerShot : TriggerShotBase
    {
        public VenomSecretWarsTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets);

            // Removes the source from the caller's list after the blink is scheduled, so the
            // source still blinks but gets no Eat or Hit aimed at itself.
            targets.Remove(from);

            foreach (var target in targets)
            {
                // Positions are read when the shot is built. The XZ-plane angle is worked out only
                // when each Eat prefab spawns.
                var startPos = from.transform.position;
                var targetPos = target.transform.position;
                TriggerMessage.PlayPrefab(messages, Timing["EatStartTime"], from, Prefab["Eat"], (obj) =>
                {
                    var angle = TriggerPrefabHelper.CalculateXZPlaneAngle(startPos, targetPos);
                    TransformSelector.Apply(obj, angle);
                });
                TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], target, Prefab["Hit"]);
                TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], target, Prefab["Particle"]);
            }

            duration += trigger.Duration;
        }
    }
}
