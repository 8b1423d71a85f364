using System.Collections.Generic;
using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.UI;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Schedules the hit blink and a message that also carries the player side and the board, both
    /// at the current offset.
    /// </summary>
    public class GwenPoolTriggerShot : TriggerShotBase
    {
        public GwenPoolTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, bool isMyPlayer, BattlefieldBoard hud) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                HitBlinkList = targets,
                Trigger = trigger
            });

            messages.Add(duration, new GwenPoolTriggerMessage
            {
                From = from,
                Targets = targets,
                Trigger = trigger,
                IsMyPlayer = isMyPlayer,
                BattlefieldBoard = hud
            });

            // The wait grows with the target count. With a Duration of 2, a ShootDelay of 0.3 and
            // three targets, the shot adds 2.9.
            duration += trigger.Duration + targets.Count * trigger.TriggerTiming["ShootDelay"];
        }
    }
}
