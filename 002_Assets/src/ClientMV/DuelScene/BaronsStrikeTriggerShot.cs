/*
 * Builds one half of a two-part slash. It hit-blinks the targets at the current offset. At the
 * EffectStartTime timing it plays their damage reaction and spawns a slash prefab on each of them.
 * The trigger's own length is then added to duration. The isFirst flag picks both the prefab and
 * its facing.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Sound;
using EvtaRel.Data;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class BaronsStrikeTriggerShot : TriggerShotBase
    {
        public BaronsStrikeTriggerShot(
            List<Slot> targets,
            TriggerPresentationData trigger,
            bool isFirst) : base(trigger)
        {
            // isFirst true picks Slash1 and false picks Slash2; the same flag sets the rotation in
            // the callback below.
            TriggerPrefab prefab = isFirst
                ? Prefab["Slash1"]
                : Prefab["Slash2"];

           TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);
           
           TriggerMessage.PlayDamaged(messages, Timing["EffectStartTime"], targets, trigger.HitData);
           
           TriggerMessage.PlayPrefab(
               messages,
               Timing["EffectStartTime"],
               targets,
               prefab,
               (slot, obj) =>
               {
                   // The first slash turns each spawned prefab to 180 degrees about Y and the
                   // second turns it to 0, so the two slashes face opposite ways.
                   int angle = isFirst
                       ? 180
                       : 0;
                   
                   obj.transform.localEulerAngles = obj.transform.localEulerAngles.OverrideY(angle);
               });
            
            duration += trigger.Duration;
        }
    }
}
