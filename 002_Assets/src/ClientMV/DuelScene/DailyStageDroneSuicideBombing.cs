/*
 * Presents a drone trigger that hits leaders rather than slots. A groggy effect on the source and
 * a message carrying the targeted leaders start together, and the shot lasts the trigger's
 * duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class DailyStageDroneSuicideBombingTriggerMessage : TriggerPresentationMessageBase
    {
        /// <summary>
        /// Leaders are kept in their own field because Targets is filled with slots in the other
        /// shots.
        /// </summary>
        public List<Leader> LeaderTargets;
    }

    public class DailyStageDroneSuicideBombingShot : TriggerShotBase
    {
        public DailyStageDroneSuicideBombingShot(
            TriggerPresentationData trigger,
            Slot from, List<Leader> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerGroggyEffect
            {
                From = from,
                Trigger = trigger,
            });
            messages.Add(duration, new DailyStageDroneSuicideBombingTriggerMessage()
            {
                From = from,
                LeaderTargets = targets,
                Trigger = trigger,
            });

            duration += trigger.Duration;
        }
    }
}
