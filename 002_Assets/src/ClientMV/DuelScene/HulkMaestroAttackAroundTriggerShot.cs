/*
 * Queues a start effect and an attack-range message carrying the target slots, both at the current
 * time, then lengthens the shot by the trigger's duration.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Adds no fields of its own; the shot fills the inherited Trigger, From and Targets.
    /// </summary>
    public class HulkMaestroAttackAroundTriggerMessage : TriggerPresentationMessageBase
    {
    }

    /// <summary>
    ///     [헐크 마에스트로] 공격 범위 확장
    /// </summary>
    public class HulkMaestroAttackAroundTriggerShot : TriggerShotBase
    {
        public HulkMaestroAttackAroundTriggerShot(TriggerPresentationData trigger,
            Slot from,List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });

            messages.Add(duration, new HulkMaestroAttackAroundTriggerMessage { Trigger = trigger, From = from, Targets = targets});
            
            duration += trigger.Duration;
        }
    }
}
