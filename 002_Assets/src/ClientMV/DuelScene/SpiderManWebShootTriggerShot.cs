/*
 * Presents web shots at hand cards. A start effect plays first. Then each hand-card execution gets
 * a shot message, staggered by ShootEachDelay, followed by its bind presentation at
 * BindCardStartTime after that shot.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class SpiderManWebShootTriggerMessage : TriggerPresentationMessageBase
    {
        public int CardID;
    }

    public class SpiderManWebShootToCardTriggerShot : TriggerShotBase
    {
        public SpiderManWebShootToCardTriggerShot(TriggerPresentationData trigger, Slot from,
            List<HandCardCardAvailableUIExecution> handCardUIExecs, Duel duel) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from, Trigger = trigger,
            });

            var shootEachDelay = Timing.GetOrDefault("ShootEachDelay");
            var time = duration;
            foreach (var execs in handCardUIExecs)
            {
                messages.Add(time, new SpiderManWebShootTriggerMessage
                {
                    Trigger = trigger,
                    From = from,
                    CardID = execs.TargetCardId,
                });

                // duration is overwritten on every pass, so it ends at the time returned by the
                // last card's merge. With three cards and ShootEachDelay at 0.2, shots start at
                // duration, duration plus 0.2 and duration plus 0.4.
                duration = time + Timing["BindCardStartTime"];
                duration = Merge(execs, duel, duration);

                time += shootEachDelay;
            }
        }
    }
}
