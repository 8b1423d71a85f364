/*
 * Plays a start effect at the source, then fires two projectiles at the first target, one from the
 * left pivot and one from the right. Both land on the same hit pivot and each spawns a hit effect
 * where it lands. Only the first projectile applies the damage reaction.
 */
using System.Collections.Generic;
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel.Duel;
using Melvezo;
using UnityEngine;

namespace ZenviRen.DuelScene
{
    public class InfernoDamageTargetTriggerShot : TriggerShotBase
    {
        public InfernoDamageTargetTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(this.messages, this.duration, trigger, from, targets, TargetBlinkType.Hit, false);
            TriggerMessage.PlayPrefab(this.messages, this.Timing["EffectStartTime"], from, this.Prefab["Start"], null, false);
            var projectileData = trigger.ProjectileData;
            // Only the first target receives the projectiles, so an empty list throws.
            var target = targets[0];
            TriggerMessage.FireTriggerProjectile(this.messages, this.Timing["ShootStartTime1"], from, target, projectileData, this.Prefab["LeftPivot"], this.Prefab["HitPivot"], delegate(Vector3 startPos, Vector3 endPos)
            {
                // Damage plays when the first projectile lands rather than at a fixed timing key,
                // so its moment follows the projectile data.
                TriggerMessage.Module.PlayDamaged(target.Character, trigger.HitData, null);
                TriggerMessage.Module.PlayPrefabAt(target, this.Prefab["Hit"], endPos);
            });
            TriggerMessage.FireTriggerProjectile(this.messages, this.Timing["ShootStartTime2"], from, target, projectileData, this.Prefab["RightPivot"], this.Prefab["HitPivot"], delegate(Vector3 startPos, Vector3 endPos)
            {
                // The second landing adds only a hit effect, so damage is shown once.
                TriggerMessage.Module.PlayPrefabAt(target, this.Prefab["Hit"], endPos);
            });
            this.duration += (float)trigger.Duration;
        }
    }
}
