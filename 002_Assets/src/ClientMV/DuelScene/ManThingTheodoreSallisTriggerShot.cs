/*
 * Builds the Man-Thing trigger presentation on SpecialTriggerShotBase. The executions are first
 * reordered with MoveTriggerExecutionToFrontOfRecruit. BuildPresentation then walks them with the
 * duel, calling triggerAction to queue the trigger message and breakAction to push duration later.
 */
using System;
using System.Collections.Generic;
using ClientMV.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class ManThingTheodoreSallisTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class ManThingTheodoreSallisTriggerShot : SpecialTriggerShotBase
    {
        #region Public Methods
        public ManThingTheodoreSallisTriggerShot(TriggerPresentationData trigger, Slot @from, List<Slot> targets, List<IExecution> executions, EvtaRel.Duel.Duel duel)
        {
            var timing = trigger.TriggerTiming;

            MoveTriggerExecutionToFrontOfRecruit(executions);

            // The lambda reads duration when invoked, not when created, so the message lands at
            // whatever time the presentation has reached by then.
            Action triggerAction = () =>
            {
                messages.Add(duration, new ManThingTheodoreSallisTriggerMessage
                {
                    From = from,
                    Trigger = trigger,
                    Targets = targets
                });
            };

            Action breakAction = () =>
            {
                // Each invocation adds another BreakAfterDelay, so repeated breaks add up.
                duration += timing["BreakAfterDelay"];
            };

            BuildPresentation(executions, duel, triggerAction, breakAction);
        }
        #endregion Public Methods
    }
}
