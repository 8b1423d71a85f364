/*
 * Fires one beam per target from the source's pivot. A start effect plays first, then each target
 * gets a beam stretched and aimed at its character center plus a damage hit, and each shot starts
 * ShootInterval after the one before.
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
    public class CaptainAmericaShootThunderTriggerShot : TriggerShotBase
    {
		public CaptainAmericaShootThunderTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(this.messages, this.duration, trigger, from, targets, TargetBlinkType.Hit, false);
            TriggerMessage.PlayPrefabAt(this.messages, this.Timing["EffectStartTime"], from, this.Prefab["Start"], this.Prefab["Pivot"], null);
            var timing = this.Timing["ShootStartTime"];
            foreach (var target in targets)
            {
                // Copies the loop variable so the spawn callback, which runs later, aims at this
                // target.
                var target2 = target;
                TriggerMessage.PlayPrefabAt(this.messages, timing, from, this.Prefab["Shoot"], this.Prefab["Pivot"], delegate (GameObject obj)
                {
                    var position = obj.transform.position;
                    var position2 = target2.Character.CharacterCenterTransform.position;
                    // Stretches the effect to span from its spawn point to the target's center,
                    // turns it to face the target, then forces its local X rotation to 90 degrees.
                    EffectLengthHelper.Process(obj, position, position2);
                    obj.transform.LookAt(position2);
                    obj.transform.localEulerAngles = Vector3ExtMethod.OverrideX(obj.transform.localEulerAngles, 90f);
                });
                TriggerMessage.PlayDamaged(this.messages, timing, target, trigger.HitData, this.Prefab["Hit"]);
                timing += this.Timing["ShootInterval"];
            }
            // Adds time for every shot after the first: with Duration 2 and ShootInterval 0.3,
            // three targets give 2 + 2 × 0.3 = 2.6. An empty list subtracts one interval.
            this.duration += (float)trigger.Duration + (float)(targets.Count - 1) * this.Timing["ShootInterval"];
        }
    }
}
