/*
 * Presents a resource-gathering trigger. Source and targets blink, and a start effect textured
 * with the source character's billboard plays on the source. At its own start time,
 * FireResourceToBoard is given the setResource execution, the source slot and the Pivot prefab.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using UnityEngine;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.AssetBundle;

namespace ClientMV.DuelScene
{
    public class GooseGatherResourceTriggerShot : TriggerShotBase
    {
        public GooseGatherResourceTriggerShot(TriggerPresentationData trigger, Slot from,
            List<Slot> targets, SetPlayerResourceCount setResource) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Start"],
                (obj) => MainTextureTargetContainer.Apply(obj, from.Character, "billboard"));

            TriggerMessage.FireResourceToBoard(messages, Timing["FireResourceStartTime"], setResource,
                from, Prefab["Pivot"]);
            
            duration += trigger.Duration;
        }
    }
}
