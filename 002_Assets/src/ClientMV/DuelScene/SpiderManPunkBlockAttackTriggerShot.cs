/*
 * Queues a start effect and a block-attack message on the source slot at the same time, then
 * lengthens the shot by trigger.Duration; no target slots are passed.
 */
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
    /// Adds no fields; the shot sets Trigger and From.
    /// </summary>
    public class SpiderManPunkBlockAttackTriggerMessage : TriggerPresentationMessageBase
    {
    }

    /// <summary>
    ///     [스파이더맨 펑크]
    /// </summary>
    public class SpiderManPunkBlockAttackTriggerShot : TriggerShotBase
    {
        public SpiderManPunkBlockAttackTriggerShot(TriggerPresentationData trigger,Slot from) 
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });

            messages.Add(duration, new SpiderManPunkBlockAttackTriggerMessage { Trigger = trigger, From = from});

            duration += trigger.Duration;
        }
    }
}
