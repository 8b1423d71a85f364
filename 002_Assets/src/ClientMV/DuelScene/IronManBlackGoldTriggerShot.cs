/*
 * Queues a start effect that blinks the target slots and a message for the effect on those
 * targets, both at the current time, then lengthens the shot by trigger.Duration.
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
    /// Adds no fields; the shot sets Trigger, Targets and From.
    /// </summary>
    public class IronManBlackGoldTriggerMessage : TriggerPresentationMessageBase
    {
    }

    /// <summary>
    ///     [아이언맨] - 블랙골드
    /// </summary>
    public class IronManBlackGoldTriggerShot : TriggerShotBase
    {
        public IronManBlackGoldTriggerShot(TriggerPresentationData trigger,
            Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, EffectBlinkList = targets });

            messages.Add(duration, new IronManBlackGoldTriggerMessage { Trigger = trigger, Targets = targets, From = from });

            duration += trigger.Duration;
        }
    }
}
