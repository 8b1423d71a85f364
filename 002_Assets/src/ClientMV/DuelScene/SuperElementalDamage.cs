/*
 * Presents an elemental damage trigger. It plays a hit blink and a start prefab at the source. At
 * one shared hit timing, each target takes damage with a randomly chosen hit prefab. The trigger's
 * duration is then added to the shot.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class SuperElementalDamage : TriggerShotBase
    {
        public SuperElementalDamage(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, Timing["TriggerBlinkStartTime"], trigger, from, targets, ClientMV.Presentation.TargetBlinkType.Hit);

            TriggerMessage.PlayPrefab(messages, Timing["StartTiming"], from, Prefab["Start"]);

            var attackPrefabList = new List<TriggerPrefab> { Prefab["FireHit"], Prefab["WaterHit"], Prefab["WindHit"] };

            foreach (var targetSlot in targets)
            {
                // Random.Range with integers excludes the upper bound, so the index is 0, 1 or 2.
                // Each target rolls independently, so two targets may get the same element.
                TriggerPrefab prefab = attackPrefabList[Random.Range(0, attackPrefabList.Count)];

                TriggerMessage.PlayDamaged(messages, Timing["HitTiming"], targetSlot, trigger.HitData, prefab);
            }

            duration += Trigger.Duration;
        }
    }
}
