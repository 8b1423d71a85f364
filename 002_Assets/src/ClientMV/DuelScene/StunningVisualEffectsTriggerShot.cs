/*
 * Queues one message for the target slots at the current time, with no start effect, and lengthens
 * the shot by trigger.Duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class StunningVisualEffectsTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class StunningVisualEffectsTriggerShot : TriggerShotBase
    {
        public StunningVisualEffectsTriggerShot(TriggerPresentationData trigger
            , List<Slot> targets
            , TriggerExecution execution
            , Duel duel)
            : base(trigger)

        {
            // StunningVisualEffectsTriggerMessage
            messages.Add(duration, new StunningVisualEffectsTriggerMessage() { Targets = targets, Trigger = trigger });
            duration += trigger.Duration;
        }
    }
}
