/*
 * Queues one message for the target slots, carrying the bomb flag and the condition execution,
 * then lengthens the shot by trigger.Duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class StunningVisualEffectsSlotBombMessage : TriggerPresentationMessageBase
    {
        /// <summary>
        /// Passed through from the constructor; the shot does not branch on it.
        /// </summary>
        public bool ShowBomb;
        /// <summary>
        /// The execution is handed to the message as it is, rather than merged here as a shot of
        /// its own.
        /// </summary>
        public ConditionTriggerExecution ConditionTriggerExecution;
    }

    public class StunningVisualEffectsSlotBombShot : TriggerShotBase
    {
        public StunningVisualEffectsSlotBombShot(TriggerPresentationData trigger
            , List<Slot> targets
            , bool showBomb
            , ConditionTriggerExecution execution
            )
            : base(trigger)

        {
            // StunningVisualEffectsSlotBombMessage
            messages.Add(duration, new StunningVisualEffectsSlotBombMessage() { Targets = targets, Trigger = trigger, ShowBomb = showBomb, ConditionTriggerExecution = execution});
            duration += trigger.Duration;
        }
    }
}
