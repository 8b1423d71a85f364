/*
 * Queues a start effect and a buff message on the source slot, both at the current time, then
 * lengthens the shot by the trigger's full duration.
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
    ///     Abomination Buff
    /// </summary>
    public class AbominationBuffTriggerShot : TriggerShotBase
    {
        public AbominationBuffTriggerShot(TriggerPresentationData trigger,Slot from) 
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });
            // The buff's target list holds only the source slot.
            messages.Add(duration, new BuffTriggerMessage() { Trigger = trigger, Targets = new List<Slot>() { from } });
            duration += trigger.Duration;
        }
    }
}
