/*
 * Schedules a sequence of shots from one source. A hit blink on all targets and a groggy effect
 * come first. Then each target gets one muzzle flash at the source and one damage reaction with
 * the Hit prefab. These are spaced by ShootInterval in list order.
 */
using System.Collections.Generic;
using ClientMV.Data;
using EvtaRel.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class ManameMasqueDamageTargetsTriggerShot : TriggerShotBase
    {
        public ManameMasqueDamageTargetsTriggerShot(
            TriggerPresentationData trigger,
            Slot from,
            List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);
            TriggerMessage.PlayGroggy(messages,duration, trigger, from);
            
            float time = Timing["ShootStartTime"];

            foreach (Slot target in targets)
            {
                TriggerMessage.PlayPrefabAt(
                    messages, time, from, Prefab["Muzzle"], Prefab["Pivot"]);

                TriggerMessage.PlayDamaged(messages, time,target , trigger.HitData, Prefab["Hit"]);

                // Example: ShootStartTime 0.3 and ShootInterval 0.2 place three targets at 0.3,
                // 0.5 and 0.7; duration still grows by trigger.Duration alone.
                time += Timing["ShootInterval"];
            }

            duration += trigger.Duration;
        }
    }
}
