/*
 * Builds Black Widow's end-game damage trigger. Targets blink first. Then, in list order, each
 * target gets one muzzle effect at the source and one damage hit, spaced AttackInterval apart from
 * AttackStartTime.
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
    public class BlackWidowEndGameDamageTriggerShot : TriggerShotBase
    {
        public BlackWidowEndGameDamageTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);

            var time = Timing["AttackStartTime"];
            foreach (var target in targets)
            {
                TriggerMessage.PlayPrefabAt(messages, time, from, Prefab["MuzzleEffect"], Prefab["Pivot"]);
                TriggerMessage.PlayDamaged(messages, time, target, trigger.HitData, Prefab["HitEffect"]);
                // With three targets, a start of 0.5 and an interval of 0.2, the hits land at 0.5,
                // 0.7 and 0.9.
                time += Timing["AttackInterval"];
            }
            
            // Only AttackEndDuration is added, whatever the target count.
            duration += Timing["AttackEndDuration"];
        }
    }
}
