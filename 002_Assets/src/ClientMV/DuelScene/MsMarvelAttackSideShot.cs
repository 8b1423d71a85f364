/*
 * Customizes a melee attack trigger for a side attack by handing the base shot two callbacks. One
 * schedules a side attack message carrying the target's world position, the trigger's prefabs and
 * timing, and the source slot. The other schedules an on-hit message for the target. Each callback
 * adds its message at the time it is passed.
 */
using ClientMV.Presentation;
using System.Collections.Generic;
using ClientMV.Data;
using UnityEngine;
using static ClientMV.DuelScene.BaseMeleeAttackTriggerShot;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Derives from the plain message base, so it carries the prefab and timing tables directly
    /// instead of a trigger reference.
    /// </summary>
    public class MsMarvelAttackSideTriggerMessage : PresentationMessageBase
    {
        public Dictionary<string, TriggerPrefab> Prefab;
        public Dictionary<string, float> Timing;
        public Slot From;
        public Vector3 TargetPosition;
    }
    public class MsMarvelAttackSideOnHitTriggerMessage : TriggerPresentationMessageBase
    {
        public Slot Target;
    }
    public class MsMarvelAttackSideTriggerShot : BaseMeleeAttackTriggerShot
    {
        public MsMarvelAttackSideTriggerShot(
            TriggerPresentationData trigger,
            Slot from, List<Slot> targets,
            global::EvtaRel.Duel.Execution.TriggerExecution triggerExecution,
            MeleeAttack data)
            : base(trigger, from, targets, triggerExecution, data)
        {
            // The lambda's duration parameter hides the shot's duration field, so the message goes
            // at the time the caller passes.
            OnBackstep = (target, duration) =>
            {
                messages.Add(duration, new MsMarvelAttackSideTriggerMessage()
                {
                    TargetPosition = target.transform.position,
                    Prefab = trigger.TriggerPrefab,
                    Timing = trigger.TriggerTiming,
                    From = from,
                });
            };

            OnHit = (target, duration) =>
            {
                messages.Add(duration, new MsMarvelAttackSideOnHitTriggerMessage()
                {
                    Trigger = trigger,
                    Target = target,
                });
            };
        }
    }
}
