/*
 * Death trigger shots. The charge shot fires one projectile per target, staggered by
 * EachTargetDelay, and chains that target's executions after its projectile. The remove shot
 * starts every target's removal together. The projectile shot covers the shooting delay plus the
 * flight time. The charge and remove shots end when their slowest part does.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class DeathChargeTriggerShot : TriggerShotBase
    {
        public DeathChargeTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<DeathTriggerTargetInfo> targetInfoList, Duel duel)
            : base(trigger)
        {
            // Play effects on hitted characters.
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets });

            // The timing of death effect.
            float maxTime = 0f;
            foreach (var targetInfo in targetInfoList)
            {
                // Shoot projectile.
                float projectileEnd = Merge(new DeathShootProjectileTriggerShot(trigger, from, targetInfo), duration);

                foreach (var exec in targetInfo.Executions)
                {
                    var shotFactory = new PresentationShotFactoryBase.QueryShot(exec, duel);
                    if (shotFactory.Query())
                    {
                        // A target's executions run one after another from the projectile's end;
                        // executions the factory cannot match are skipped.
                        projectileEnd = Merge(shotFactory.Shot, projectileEnd);
                    }
                }

                maxTime = Mathf.Max(maxTime, projectileEnd);

                // With EachTargetDelay 0.2 and three targets starting from 0, projectiles start at
                // 0, 0.2 and 0.4. If the last chain ends at 1.5, the final Max makes the shot last
                // 1.5.
                duration += trigger.TriggerTiming["EachTargetDelay"];
            }

            // Wait until last every of target's death effect is finished.
            duration = Mathf.Max(duration, maxTime);
        }
    }

    public class DeathRemoveTriggerShot : TriggerShotBase
    {
        public DeathRemoveTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<DeathTriggerTargetInfo> targetInfoList)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets });

            float maxTime = 0f;
            foreach (DeathTriggerTargetInfo targetInfo in targetInfoList)
            {
                var shot = new DeathRemoveCharacterTriggerShot(trigger, targetInfo);
                // Each removal is placed at time 0 rather than at duration, so all of them start
                // together; the returned value is its end.
                float removeTime = Merge(shot, 0f);

                maxTime = Mathf.Max(maxTime, removeTime);
            }

            // With no targets, maxTime stays 0 and duration is unchanged.
            duration += maxTime;
        }
    }

    public class DeathShootProjectileTriggerShot : TriggerShotBase
    {
        public DeathShootProjectileTriggerShot(TriggerPresentationData trigger, Slot from, DeathTriggerTargetInfo target)
            : base(trigger)
        {
            float bulletShootDelay = trigger.TriggerTiming["ShootStartTime"];
            // This local shadows the field, which is why the next statements write this.duration.
            float duration = trigger.ProjectileData.CurrentProjectileData.Duration;
            
            // Start shot message. (transform)
            messages.Add(this.duration, new DeathShootProjectileTriggerMessage {Trigger = trigger, From = from, Target = target.Slot});
            
            // The field is replaced, not increased: a ShootStartTime of 0.3 and a 0.5 projectile
            // give 0.8.
            this.duration = bulletShootDelay + duration;
        }
    }
}
