/*
 * Queues a start effect with hit blinks and a Venom message, then holds the shot until just after
 * the end effect starts. Also declares an empty Punisher message type.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class VenomEdwardBrockTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class VenomEdwardBrockTriggerShot : TriggerShotBase
    {
        public VenomEdwardBrockTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets, EvtaRel.Duel.Execution.TriggerExecution execution, EvtaRel.Duel.Duel duel, int sourceId)
            : base(trigger)
        {
            var timings = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect { From = from, HitBlinkList = targets, Trigger = trigger });
            messages.Add(duration, new VenomEdwardBrockTriggerMessage { Trigger = trigger, From = from, Targets = targets });
            // With EndEffectStartTime 1.2, the shot is extended by 1.3.
            duration += timings["EndEffectStartTime"] + 0.1f;
        }
    }

    /// <summary>
    /// Marker message with no fields of its own; it carries only the base members.
    /// </summary>
    public class PunisherTriggerMessage : TriggerPresentationMessageBase
    {
    }
}
