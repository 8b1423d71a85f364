/*
 * Customizes the shared melee attack for this character. It adds a groggy effect when the trigger
 * is a knockout, a hit message for each struck slot, and an extra post delay read from the
 * trigger's timing.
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
    public class ManApeTriggerMessage : TriggerPresentationMessageBase
    {
        public Slot Target;
    }

    public class ManApeMeleeAttackTriggerShot : BaseMeleeAttackTriggerShot
    {
        public ManApeMeleeAttackTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, TriggerExecution triggerExecution, MeleeAttack data) : base(trigger,from,targets,triggerExecution,data)
        {
            // Checked once during construction. The groggy effect is placed at duration as it
            // stands after the base constructor has run.
            if (triggerExecution.TriggerType == TriggerType.KnockOut)
            {
                messages.Add(this.duration, new TriggerGroggyEffect
                {
                    Trigger = trigger,
                    From = from,
                });
            }
            OnHit = delegate (Slot target, float duration)
            {
                messages.Add(duration, new ManApeTriggerMessage
                {
                    From = from,
                    Trigger = trigger,
                    Target = target,
                });
            };
            // The extra post delay is applied for every trigger type, not only knockouts.
            AdditionalPostDelay = trigger.TriggerTiming["PostDelay"];
        }

    }
}
