/*
 * Adds character-specific messages to the shared melee attack flow by assigning the base class's
 * start and hit callbacks.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class HulkMeleeAttackStartTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class HulkMeleeAttackOnHitTriggerMessage : TriggerPresentationMessageBase
    {
        public Slot Target;
    }

    public class HulkMeleeAttackTriggerShot : BaseMeleeAttackTriggerShot
    {
        public HulkMeleeAttackTriggerShot(TriggerPresentationData trigger,Slot from, List<Slot> targets,TriggerExecution triggerExecution, MeleeAttack data) : base(trigger,from,targets,triggerExecution,data)
        {
            // The callback's duration parameter shadows the field. The start message therefore
            // goes at whatever time the caller supplies, not at this shot's own duration.
            OnStart = delegate (float duration)
            {
                messages.Add(duration, new HulkMeleeAttackStartTriggerMessage
                {
                    From = from,
                    Trigger = trigger,
                    Targets = targets
                });
            };

            // Adds one hit message per call, carrying only the single slot passed in rather than
            // the whole target list.
            OnHit = delegate (Slot target,float duration)
            {
                messages.Add(duration, new HulkMeleeAttackOnHitTriggerMessage
                {
                    From = from,
                    Trigger = trigger,
                    Target = target,
                });
            };
        }

    }
}
