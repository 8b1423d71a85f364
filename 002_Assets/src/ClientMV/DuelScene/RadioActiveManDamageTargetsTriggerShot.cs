/*
 * Fires one projectile from the source at each target in turn. After a blink and a Start prefab at
 * EffectStartTime, the loop queues the projectiles from FireStartTime onward, spaced by
 * FireInterval. Each projectile's callback plays the damage and the Hit prefab on its own target's
 * character.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using System.Collections.Generic;
using EvtaRel.Duel;
using EvtaRel.Data;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class RadioActiveManDamageTargetsTriggerShot : TriggerShotBase
    {
        public RadioActiveManDamageTargetsTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);

            //エフェクト再生
            TriggerMessage.PlayPrefabAt(messages,
                                        Timing["EffectStartTime"],
                                        from,
                                        Prefab["Start"],
                                        Prefab["Pivot"]);

            // The fire start time advances by FireInterval for each target, so each target's
            // projectile is queued later than the one before.
            float hitEffectStartTime = Timing["FireStartTime"];
            var projectileData = trigger.ProjectileData;

            foreach(var target in targets)
            {
                // The callback captures slot, so each projectile damages the target it was fired
                // at.
                var slot = target;
                
                //発射
                TriggerMessage.FireTriggerProjectile(messages,
                                                      hitEffectStartTime,
                                                      from,
                                                      slot,
                                                      projectileData,
                                                      Prefab["Pivot"],
                                                      null,
                                                      (startPos, endPos) => 
                                                      {
                                                          // Damage runs through the module directly inside the
                                                          // projectile callback instead of being queued at a
                                                          // fixed time, so it follows the projectile's own
                                                          // timing.
                                                          TriggerMessage.Module.PlayDamaged(slot.Character, 
                                                                                            trigger.HitData, 
                                                                                            Prefab["Hit"]);
                                                      });
                hitEffectStartTime += Timing["FireInterval"];
            }

            // The length adds one FireInterval for each target after the first; for example, 3
            // targets, Duration 2.0 and an interval of 0.3 give 2.0 + 0.3 × 2 = 2.6.
            duration += trigger.Duration + (Timing["FireInterval"] * (targets.Count - 1));
        }
    }
}
