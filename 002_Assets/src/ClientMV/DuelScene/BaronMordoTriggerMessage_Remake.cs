/*
 * Builds a Baron Mordo trigger presentation. The shot queues three messages at the same timeline
 * position: a start effect, a leader hit-blink effect, and a custom message carrying the trigger's
 * prefab and timing tables. It then advances the shot's duration by the trigger's duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class BaronMordoTriggerMessage_Remake : PresentationMessageBase
    {
        public Slot From;
        public Dictionary<string, float> Timing;
        public Dictionary<string, TriggerPrefab> Prefab;

        public List<Leader> LeaderTargets;

        /// <summary>
        /// Defaults to true, and the shot constructor never assigns it, so messages built by that
        /// shot always keep the default.
        /// </summary>
        public bool PlayDamaged = true;

    }

    public class BaronMordoTriggerShot_Remake : TriggerShotBase
    {
        public BaronMordoTriggerShot_Remake(TriggerPresentationData trigger, Slot from, List<Leader> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
            });

            messages.Add(duration, new TriggerStartLeaderEffect
            {
                Trigger = trigger,
                HitBlinkList = targets
            });

            messages.Add(duration, new BaronMordoTriggerMessage_Remake
            {
                From = from,
                LeaderTargets = targets,
                Prefab = trigger.TriggerPrefab,
                Timing = trigger.TriggerTiming
            });

            duration += trigger.Duration;
        }
    }

}
