/*
 * Presents a debuff on target slots. It plays a drone prefab and, at its own named timing, a
 * debuff prefab textured with each slot's character. The shot is then extended by the trigger's
 * duration.
 */
using System.Collections.Generic;
using EvtaRel;
using ClientMV.Presentation;
using ClientMV.Data;
using EvtaRel.Duel;
using DG.Tweening;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class MysterioIllusion : TriggerShotBase
	{
        public MysterioIllusion(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
		{
            TriggerMessage.PlayPrefab(messages, Timing["DroneTiming"], targets, Prefab["Drone"]);

            TriggerMessage.PlayPrefab(messages, Timing["DebuffTiming"], targets, Prefab["DebuffEffect"],
                (slot, obj) =>
                {
                    // Puts the slot character's texture on the spawned object's "billboard"
                    // target.
                    MainTextureTargetContainer.Apply( obj, slot.Character, "billboard" );
                });

            duration += Trigger.Duration;
        }
    }
}
