/*
 * Three shots for one condition effect. One sends the main message over the trigger duration. One
 * sends a slot-bomb message carrying the show-bomb flag and the condition execution, also over the
 * trigger duration. The last removes the condition from a slot without taking any time.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class StunningVisualEffectsTriggerShot : TriggerShotBase
    {
        public StunningVisualEffectsTriggerShot(TriggerPresentationData trigger, List<Slot> targets, TriggerExecution execution, Duel duel)
        : base(trigger)
        {
            messages.Add(duration, new StunningVisualEffectsTriggerMessage() { Targets = targets, Trigger = trigger });
            duration += trigger.Duration;
        }
    }

    public class StunningVisualEffectsSlotBombShot : TriggerShotBase
    {
        public StunningVisualEffectsSlotBombShot(TriggerPresentationData trigger, List<Slot> targets, bool showBomb, ConditionTriggerExecution execution)
        : base(trigger)
        {
            // The message receives the flag and the execution itself to act on.
            messages.Add(duration, new StunningVisualEffectsSlotBombMessage() { Targets = targets, Trigger = trigger, ShowBomb = showBomb, ConditionTriggerExecution = execution });
            duration += trigger.Duration;
        }
    }

    public class StunningVisualEffectsRemoveShot : TriggerShotBase
    {
        public StunningVisualEffectsRemoveShot(TriggerPresentationData trigger, List<Slot> targets, bool showBomb, ConditionTriggerExecution execution)
        : base(trigger)
        {
            // Only the first target's slot is cleared, so targets must hold at least one slot.
            messages.Add(duration, new RemoveSlotConditionHandler() { ConditionId = execution.ConditionId, SlotEnum = targets[0].SlotEnum });
        }
    }
}
