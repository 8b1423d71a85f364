/*
 * Builds Captain America's multi-target thunder trigger. Targets blink, a start effect plays at
 * the source, and then one beam and one damage hit fire per target in list order. The shots begin
 * at ShootStartTime and are spaced ShootInterval apart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Melvezo;
using ClientMV;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class CaptainAmericaShootThunderTriggerShot : TriggerShotBase
    {
        public CaptainAmericaShootThunderTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);

            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["Start"], Prefab["Pivot"]);

            var time = Timing["ShootStartTime"];
            foreach (var target in targets)
            {
                // Each lambda captures its own loop target, so every beam aims at its own slot.
                TriggerMessage.PlayPrefabAt(messages, time, from, Prefab["Shoot"], Prefab["Pivot"], (obj) =>
                {
                    var start = obj.transform.position;
                    // The character center is read when the beam spawns, so the beam follows the
                    // character's position at that moment.
                    var end = target.Character.CharacterCenterTransform.position;

                    EffectLengthHelper.Process(obj, start, end);

                    obj.transform.LookAt(end);
                    obj.transform.localEulerAngles = obj.transform.localEulerAngles.OverrideX(90);
                });

                TriggerMessage.PlayDamaged(messages, time, target, trigger.HitData, Prefab["Hit"]);
                time += Timing["ShootInterval"];
            }
            
            // Adds the trigger's duration plus one interval per extra target: three targets with a
            // 0.2 interval give Duration + 0.4. An empty list subtracts one interval.
            duration += trigger.Duration + (targets.Count -1) * Timing["ShootInterval"];
        }
    }
}
