/*
 * Blinks the targets and sends a RescueEndGameDamageTargetsMessage that plays the damage. The shot
 * grows by the trigger's duration and, when configured, a per-target delay. GetTargetPosition
 * picks an aim point from the source and target slot positions.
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
    public class RescueEndGameDamageTargets : TriggerShotBase
    {
		public RescueEndGameDamageTargets(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(this.messages, this.duration, trigger, from, targets, TargetBlinkType.Hit, false);
            this.messages.Add(this.duration, new RescueEndGameDamageTargetsMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets
            });
            this.duration += (float)trigger.Duration;
            // ShootDelayTime is optional; without it only the trigger duration counts. With it set
            // to 0.15, four targets add 0.6.
            if (this.Timing.ContainsKey("ShootDelayTime"))
            {
                this.duration += (float)targets.Count * this.Timing["ShootDelayTime"];
            }
        }

        /// <summary>
        /// With one target, returns that target's position. Otherwise it counts targets whose Z is
        /// below the source's and aims one unit back from the source if any are, else one unit
        /// forward. An empty list gives forward.
        /// </summary>
        public Vector3 GetTargetPosition(Slot from, List<Slot> targets)
        {
            if (targets.Count == 1)
            {
                return targets[0].transform.position;
            }
            int num = 0;
            foreach (Slot slot in targets)
            {
                if (from.transform.position.z > slot.transform.position.z)
                {
                    num++;
                }
            }
            if (0 >= num)
            {
                return from.transform.position + Vector3.forward;
            }
            return from.transform.position + Vector3.back;
        }
    }
}
