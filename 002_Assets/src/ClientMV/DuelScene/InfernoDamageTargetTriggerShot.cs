/*
 * Schedules a two-handed projectile attack on a single target. It starts with a hit blink and a
 * start prefab on the source. Then one projectile is fired from the left pivot and one from the
 * right pivot, each at its own timing. Each shot's callback spawns the Hit prefab at the end
 * position it receives.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Data;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class InfernoDamageTargetTriggerShot : TriggerShotBase
    {
        public InfernoDamageTargetTriggerShot(
            TriggerPresentationData trigger,
            Slot from,
            List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger,from, targets, TargetBlinkType.Hit);

            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"],
                from, Prefab["Start"]);

            ProjectileData data = trigger.ProjectileData;
            // Only the first target is attacked; an empty list throws here, after the blink and
            // start prefab have already been added.
            Slot target = targets[0];

            //左手から
            TriggerMessage.FireTriggerProjectile(
                messages,
                Timing["ShootStartTime1"],
                from,
                target,
                data,
                Prefab["LeftPivot"],
                Prefab["HitPivot"],
                (startPos, endPos) =>
                {
                    // Only the left-hand shot plays the damage reaction, so the target reacts once
                    // even though both shots spawn the Hit prefab.
                    TriggerMessage.Module.PlayDamaged(target.Character, trigger.HitData);
                    TriggerMessage.Module.PlayPrefabAt(target, Prefab["Hit"], endPos);
                }
            );

            //右手から
            TriggerMessage.FireTriggerProjectile(
                messages,
                Timing["ShootStartTime2"],
                from,
                target,
                data,
                Prefab["RightPivot"],
                Prefab["HitPivot"],
                (startPos, endPos) =>
                {
                    TriggerMessage.Module.PlayPrefabAt(target, Prefab["Hit"], endPos);
                }
            );

            duration += trigger.Duration;
        }
    }
}
