/*
 * Starts a combat trigger shot whose source effect and trigger message begin together. It extends
 * the shot only up to the attack start time and gives the base combat shot character combat data.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using Melvezo;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class ProximaTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class ProximaTriggerShot : CombatTriggerShotBase
    {
        public ProximaTriggerShot(
            TriggerPresentationData trigger,
            Slot from, List<Slot> targets) : base(trigger, from, targets, true)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
            });
            messages.Add(duration, new ProximaTriggerMessage()
            {
                From = from,
                Targets = targets,
                Trigger = trigger,
            });
            // Only the time up to the attack start is added here, not the full trigger duration.
            duration += trigger.TriggerTiming["AttackStartTime"];
        }

        /// <summary>
        /// Overrides the base's choice of combat data with the character type.
        /// </summary>
        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData(CombatDataType.Character);
        }
    }
}
